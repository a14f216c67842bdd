/*
 * Form that hosts a password-change control docked at its top. The constructor points the
 * control's Check delegate at CheckPass. CheckPass accepts a password only if it verifies the
 * stored volume list.
 */
#region Using
using RenteVia.Controls;
using RenteVia.Properties;
using System;
using System.ComponentModel;
using System.Windows.Forms;
#endregion

public sealed class PasswordChangeForm : Form
{
    private IContainer _components;
    private PasswordChanger _passwordChanger1;

    public PasswordChangeForm()
    {
        InitializeComponent();

        // This must follow InitializeComponent, which is where _passwordChanger1 is created.
        _passwordChanger1.Check = new CheckPass(CheckPass);
    }

    /// <summary>
    /// Accepts the app password: the one that verifies the stored volume list, as PasswordForm2
    /// checks it.
    /// </summary>
    private bool CheckPass(string pass)
    {
        // The setting is stored compressed, so it is decompressed before the check; any password
        // that fails Verify is rejected.
        if (new StringProtector(pass).Verify(CryptoHelper.DecompressString(Settings.Default.volumes)))
        {
            return true;
        }

        return false;
    }

    private void PasswordChanged_Leave(object sender, EventArgs e)
    {

    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (_components != null))
        {
            _components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this._passwordChanger1 = new RenteVia.Controls.PasswordChanger();
        this.SuspendLayout();
        // 
        // _passwordChanger1
        // 
        this._passwordChanger1.Dock = System.Windows.Forms.DockStyle.Top;
        this._passwordChanger1.Location = new System.Drawing.Point(0, 0);
        this._passwordChanger1.Name = "_passwordChanger1";
        this._passwordChanger1.Size = new System.Drawing.Size(1033, 175);
        this._passwordChanger1.TabIndex = 2;
        // 
        // PasswordChangedForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1033, 864);
        this.Controls.Add(this._passwordChanger1);
        this.Name = "PasswordChangedForm";
        this.Text = "PasswordChangedForm";
        this.ResumeLayout(false);

    }
    #endregion
}
