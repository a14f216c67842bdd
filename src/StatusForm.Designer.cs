using System.ComponentModel;

partial class StatusForm
{
    #region Components

    private IContainer components;
    #endregion

    #region Controls

    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label labelVersion;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox textBoxInfo;
    private System.Windows.Forms.Label labelCreatedBy;
    private System.Windows.Forms.TextBox labelMachineInfos;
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
