/*
 * Shows a closing dialog with three radio choices, the neutral one checked at start. Every close
 * path (the OK button, Enter, Escape and the title bar close box) goes through
 * ExitDialogFormClosing. That handler keeps the dialog open while the neutral choice stays
 * checked. For the feedback choice it asks whether to open a localized target.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

public sealed class ExitDialog : Form
{
    #region Components

    private IContainer components;

    #endregion

    #region Controls

    private System.Windows.Forms.Panel panelTop;
    private System.Windows.Forms.FlowLayoutPanel topPanel;
    private System.Windows.Forms.Label labelInfo;
    private System.Windows.Forms.Label labelWarning;
    private System.Windows.Forms.RadioButton radioButtonExit;
    private System.Windows.Forms.RadioButton radioButtonFeedback;
    private System.Windows.Forms.Panel panelBottom;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.RadioButton radioButtonNone;

    #endregion

    #region Methods

    public ExitDialog()
    {
        InitializeComponent();
    }

    private void ButtonOkClick(object sender, EventArgs e)
    {
        Close();
    }

    private void ExitDialogFormClosing(object sender, FormClosingEventArgs e)
    {
        if (radioButtonNone.Checked)
        {
            MessageBox.Show(LocalizedResources.GetText137());
            // Cancelling the close keeps the dialog up until another choice is picked. Enter and
            // Escape both land here, because buttonOK is both the accept and the cancel button.
            e.Cancel = true;
        }

        if (radioButtonFeedback.Checked)
        {
            DialogResult answer = MessageBox.Show(LocalizedResources.GetText122(), LocalizedResources.GetText20(), MessageBoxButtons.YesNo);
            if (answer == DialogResult.Yes)
            {
                Process.Start(LocalizedResources.GetText223());
            }
        }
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExitDialog));
        this.panelTop = new System.Windows.Forms.Panel();
        this.topPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.labelInfo = new System.Windows.Forms.Label();
        this.labelWarning = new System.Windows.Forms.Label();
        this.radioButtonExit = new System.Windows.Forms.RadioButton();
        this.radioButtonFeedback = new System.Windows.Forms.RadioButton();
        this.radioButtonNone = new System.Windows.Forms.RadioButton();
        this.panelBottom = new System.Windows.Forms.Panel();
        this.panel1 = new System.Windows.Forms.Panel();
        this.buttonOK = new System.Windows.Forms.Button();
        this.panelTop.SuspendLayout();
        this.topPanel.SuspendLayout();
        this.panelBottom.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // panelTop
        // 
        resources.ApplyResources(this.panelTop, StringTable.GetString(-231601460));
        this.panelTop.Controls.Add(this.topPanel);
        this.panelTop.Name = StringTable.GetString(-231601460);
        // 
        // topPanel
        // 
        resources.ApplyResources(this.topPanel, StringTable.GetString(-231601447));
        this.topPanel.Controls.Add(this.labelInfo);
        this.topPanel.Controls.Add(this.labelWarning);
        this.topPanel.Controls.Add(this.radioButtonExit);
        this.topPanel.Controls.Add(this.radioButtonFeedback);
        this.topPanel.Controls.Add(this.radioButtonNone);
        this.topPanel.Name = StringTable.GetString(-231601447);
        // 
        // labelInfo
        // 
        resources.ApplyResources(this.labelInfo, StringTable.GetString(-231601440));
        this.labelInfo.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);
        this.labelInfo.Name = StringTable.GetString(-231601440);
        // 
        // labelWarning
        // 
        resources.ApplyResources(this.labelWarning, StringTable.GetString(-231601678));
        this.labelWarning.Name = StringTable.GetString(-231601678);
        // 
        // radioButtonExit
        // 
        resources.ApplyResources(this.radioButtonExit, StringTable.GetString(-231600852));
        this.radioButtonExit.Name = StringTable.GetString(-231600852);
        this.radioButtonExit.UseVisualStyleBackColor = true;
        // 
        // radioButtonFeedback
        // 
        resources.ApplyResources(this.radioButtonFeedback, StringTable.GetString(-231600842));
        this.radioButtonFeedback.Name = StringTable.GetString(-231600842);
        this.radioButtonFeedback.UseVisualStyleBackColor = true;
        // 
        // radioButtonNone
        // 
        resources.ApplyResources(this.radioButtonNone, StringTable.GetString(-231598933));
        this.radioButtonNone.Checked = true;
        this.radioButtonNone.Name = StringTable.GetString(-231598933);
        this.radioButtonNone.TabStop = true;
        this.radioButtonNone.UseVisualStyleBackColor = true;
        // 
        // panelBottom
        // 
        this.panelBottom.BackColor = System.Drawing.SystemColors.ActiveBorder;
        this.panelBottom.Controls.Add(this.panel1);
        resources.ApplyResources(this.panelBottom, StringTable.GetString(-231601536));
        this.panelBottom.Name = StringTable.GetString(-231601536);
        // 
        // panel1
        // 
        this.panel1.BackColor = System.Drawing.SystemColors.Control;
        this.panel1.Controls.Add(this.buttonOK);
        resources.ApplyResources(this.panel1, StringTable.GetString(-231601507));
        this.panel1.Name = StringTable.GetString(-231601507);
        // 
        // buttonOK
        // 
        resources.ApplyResources(this.buttonOK, StringTable.GetString(-231601494));
        this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonOK.Name = StringTable.GetString(-231601494);
        this.buttonOK.UseVisualStyleBackColor = true;
        this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
        // 
        // ExitDialog
        // 
        this.AcceptButton = this.buttonOK;
        resources.ApplyResources(this, StringTable.GetString(-231603403));
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.CancelButton = this.buttonOK;
        this.Controls.Add(this.panelBottom);
        this.Controls.Add(this.panelTop);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringTable.GetString(-231598926);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExitDialogFormClosing);
        this.panelTop.ResumeLayout(false);
        this.panelTop.PerformLayout();
        this.topPanel.ResumeLayout(false);
        this.topPanel.PerformLayout();
        this.panelBottom.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
