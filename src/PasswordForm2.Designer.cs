using System.ComponentModel;

partial class PasswordForm2
{
    #region Components

    private IContainer components;

    #endregion

    #region Controls

    private System.Windows.Forms.Panel panelBottom;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Panel panelTop;
    private System.Windows.Forms.FlowLayoutPanel topPanel;
    private System.Windows.Forms.Label labelInfo;
    private System.Windows.Forms.Label labelWarning;
    private System.Windows.Forms.Label labelError;
    private System.Windows.Forms.CheckBox checkBoxCheckLink;
    private BoxCryptor.Controls.PasswordChanger passwordChanger;
    private BoxCryptor.Controls.PasswordSetter passwordSetter;
    private System.Windows.Forms.Label linkLabelInfo;
    private string Path;

    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
