/*
 * Shows a fixed-size message with a heading, a body and an optional link that opens through the
 * shell. Callers set the text of the public labels themselves.
 */
using System.ComponentModel;
using System.Windows.Forms;

public sealed partial class MessageForm : Form
{
    #region Fields

    private string link;

    #endregion

    #region Components

    private IContainer components;

    #endregion

    #region Controls

    private System.Windows.Forms.Panel panelTop;
    private System.Windows.Forms.FlowLayoutPanel topPanel;
    private System.Windows.Forms.Panel panelBottom;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button buttonOK;
    public System.Windows.Forms.Label headingLabel;
    public System.Windows.Forms.Label bodyLabel;
    public System.Windows.Forms.LinkLabel linkLabel;

    #endregion

    #region Methods

    public MessageForm(string link)
    {
        InitializeComponent();
        this.link = link;
        linkLabel.Text = link;
        // An empty link hides the label. The link must not be null, since its Length is read here.
        linkLabel.Visible = link.Length > 0;
    }

    private void LinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Starts the stored link, not the label's current text, so a later change to
        // linkLabel.Text does not change the target.
        System.Diagnostics.Process.Start(link);
    }

    private void ButtonOkClick(object sender, System.EventArgs e)
    {
        Close();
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
        this.panelTop = new System.Windows.Forms.Panel();
        this.topPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.headingLabel = new System.Windows.Forms.Label();
        this.bodyLabel = new System.Windows.Forms.Label();
        this.linkLabel = new System.Windows.Forms.LinkLabel();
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
        this.panelTop.Controls.Add(this.topPanel);
        this.panelTop.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panelTop.TabIndex = 0;
        // 
        // topPanel
        // 
        this.topPanel.Controls.Add(this.headingLabel);
        this.topPanel.Controls.Add(this.bodyLabel);
        this.topPanel.Controls.Add(this.linkLabel);
        this.topPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.topPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
        this.topPanel.Padding = new System.Windows.Forms.Padding(12, 12, 12, 0);
        this.topPanel.WrapContents = false;
        // 
        // headingLabel, bodyLabel, linkLabel
        // 
        this.headingLabel.AutoSize = true;
        this.headingLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);
        this.headingLabel.MaximumSize = new System.Drawing.Size(370, 0);
        this.bodyLabel.AutoSize = true;
        this.bodyLabel.MaximumSize = new System.Drawing.Size(370, 0);
        this.linkLabel.AutoSize = true;
        this.linkLabel.MaximumSize = new System.Drawing.Size(370, 0);
        this.linkLabel.TabIndex = 0;
        this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelLinkClicked);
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
        this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        // 
        // buttonOK
        // 
        this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.buttonOK.Location = new System.Drawing.Point(313, 11);
        this.buttonOK.Size = new System.Drawing.Size(75, 23);
        this.buttonOK.TabIndex = 0;
        this.buttonOK.Text = "buttonOK";
        this.buttonOK.UseVisualStyleBackColor = true;
        this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
        // 
        // MessageForm
        // 
        this.AcceptButton = this.buttonOK;
        this.BackColor = System.Drawing.Color.White;
        this.CancelButton = this.buttonOK;
        this.ClientSize = new System.Drawing.Size(400, 200);
        this.Controls.Add(this.panelTop);
        this.Controls.Add(this.panelBottom);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.panelTop.ResumeLayout(false);
        this.topPanel.ResumeLayout(false);
        this.topPanel.PerformLayout();
        this.panelBottom.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion
}
