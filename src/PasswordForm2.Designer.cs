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
    private RenteVia.Controls.PasswordChanger passwordChanger;
    private RenteVia.Controls.PasswordSetter passwordSetter;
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

    private void InitializeComponent()
    {
        this.panelTop = new System.Windows.Forms.Panel();
        this.topPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.labelInfo = new System.Windows.Forms.Label();
        this.labelWarning = new System.Windows.Forms.Label();
        this.linkLabelInfo = new System.Windows.Forms.Label();
        this.passwordChanger = new RenteVia.Controls.PasswordChanger();
        this.passwordSetter = new RenteVia.Controls.PasswordSetter();
        this.checkBoxCheckLink = new System.Windows.Forms.CheckBox();
        this.labelError = new System.Windows.Forms.Label();
        this.panelBottom = new System.Windows.Forms.Panel();
        this.panel1 = new System.Windows.Forms.Panel();
        this.buttonOK = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.panelTop.SuspendLayout();
        this.topPanel.SuspendLayout();
        this.panelBottom.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // panelTop
        // 
        this.panelTop.Controls.Add(this.topPanel);
        this.panelTop.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panelTop.TabIndex = 0;
        // 
        // topPanel
        // 
        this.topPanel.Controls.Add(this.labelInfo);
        this.topPanel.Controls.Add(this.labelWarning);
        this.topPanel.Controls.Add(this.linkLabelInfo);
        this.topPanel.Controls.Add(this.passwordChanger);
        this.topPanel.Controls.Add(this.passwordSetter);
        this.topPanel.Controls.Add(this.checkBoxCheckLink);
        this.topPanel.Controls.Add(this.labelError);
        this.topPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.topPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
        this.topPanel.Padding = new System.Windows.Forms.Padding(12, 12, 12, 0);
        this.topPanel.WrapContents = false;
        // 
        // labelInfo, labelWarning, linkLabelInfo, checkBoxCheckLink, labelError
        // 
        this.labelInfo.AutoSize = true;
        this.labelInfo.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);
        this.labelWarning.AutoSize = true;
        this.labelWarning.MaximumSize = new System.Drawing.Size(370, 0);
        this.linkLabelInfo.AutoSize = true;
        this.linkLabelInfo.MaximumSize = new System.Drawing.Size(370, 0);
        this.passwordChanger.TabIndex = 0;
        this.passwordSetter.TabIndex = 1;
        this.checkBoxCheckLink.AutoSize = true;
        this.checkBoxCheckLink.TabIndex = 2;
        this.labelError.AutoSize = true;
        this.labelError.ForeColor = System.Drawing.Color.Red;
        this.labelError.MaximumSize = new System.Drawing.Size(370, 0);
        // 
        // panelBottom
        // 
        this.panelBottom.BackColor = System.Drawing.SystemColors.ActiveBorder;
        this.panelBottom.Controls.Add(this.panel1);
        this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.panelBottom.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
        this.panelBottom.Size = new System.Drawing.Size(400, 46);
        this.panelBottom.TabIndex = 1;
        // 
        // panel1
        // 
        this.panel1.BackColor = System.Drawing.SystemColors.Control;
        this.panel1.Controls.Add(this.buttonOK);
        this.panel1.Controls.Add(this.buttonCancel);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        // 
        // buttonOK
        // 
        this.buttonOK.Location = new System.Drawing.Point(232, 11);
        this.buttonOK.Size = new System.Drawing.Size(75, 23);
        this.buttonOK.TabIndex = 0;
        this.buttonOK.Text = "buttonOK";
        this.buttonOK.UseVisualStyleBackColor = true;
        this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
        // 
        // buttonCancel
        // 
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Location = new System.Drawing.Point(313, 11);
        this.buttonCancel.Size = new System.Drawing.Size(75, 23);
        this.buttonCancel.TabIndex = 1;
        this.buttonCancel.Text = "buttonCancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
        // 
        // PasswordForm2
        // 
        this.AcceptButton = this.buttonOK;
        this.BackColor = System.Drawing.Color.White;
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new System.Drawing.Size(400, 290);
        this.Controls.Add(this.panelTop);
        this.Controls.Add(this.panelBottom);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.panelTop.ResumeLayout(false);
        this.topPanel.ResumeLayout(false);
        this.topPanel.PerformLayout();
        this.panelBottom.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
