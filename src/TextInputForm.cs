/*
 * Shows a single text box whose layout comes from the form's resources. InputTextBox is public so
 * the caller can set or read its text.
 */
using System.ComponentModel;
using System.Windows.Forms;

public sealed class TextInputForm : Form
{
    #region Components

    private IContainer components;

    #endregion

    #region Controls

    public System.Windows.Forms.TextBox InputTextBox;

    #endregion

    #region Methods

    public TextInputForm()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextInputForm));
        this.InputTextBox = new System.Windows.Forms.TextBox();
        this.SuspendLayout();
        // 
        // InputTextBox
        // 
        resources.ApplyResources(this.InputTextBox, StringTable.GetString(-231598843));
        this.InputTextBox.Name = StringTable.GetString(-231598843);
        // 
        // TextInputForm
        // 
        resources.ApplyResources(this, StringTable.GetString(-231603403));
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.InputTextBox);
        this.Name = StringTable.GetString(-231598829);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
