/*
 * Shows a fixed-size white dialog whose layout and texts come from the form's resources. It has a
 * logo and two clickable images, and each image opens a localized target through the shell.
 * Dispose releases the designer container.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

public sealed class AboutBox : Form
{
    #region Components

    private IContainer components;

    #endregion

    #region Controls

    private System.Windows.Forms.FlowLayoutPanel topPanel;
    private System.Windows.Forms.Label labelTitle;
    private System.Windows.Forms.Label labelVersion;
    private System.Windows.Forms.PictureBox pictureBoxLogo;
    private System.Windows.Forms.Label labelWarning;
    private System.Windows.Forms.PictureBox pictureBoxLink1;
    private System.Windows.Forms.PictureBox pictureBoxLink2;
    private System.Windows.Forms.Panel panelBottom;
    private System.Windows.Forms.Panel panel1;

    #endregion

    #region Methods

    public AboutBox()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs when the first link image is clicked. Process.Start hands the localized text to the
    /// shell, which opens it with its default handler.
    /// </summary>
    private void PictureBoxLink1Click(object sender, EventArgs e)
    {
        Process.Start(LocalizedResources.GetText219());
    }

    private void PictureBoxLink2Click(object sender, EventArgs e)
    {
        Process.Start(LocalizedResources.GetText218());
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
        this.topPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.labelTitle = new System.Windows.Forms.Label();
        this.labelVersion = new System.Windows.Forms.Label();
        this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
        this.labelWarning = new System.Windows.Forms.Label();
        this.panelBottom = new System.Windows.Forms.Panel();
        this.pictureBoxLink1 = new System.Windows.Forms.PictureBox();
        this.panel1 = new System.Windows.Forms.Panel();
        this.pictureBoxLink2 = new System.Windows.Forms.PictureBox();
        this.topPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
        this.panelBottom.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLink1)).BeginInit();
        this.panel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLink2)).BeginInit();
        this.SuspendLayout();
        // 
        // topPanel
        // 
        resources.ApplyResources(this.topPanel, StringTable.GetString(-231598811));
        this.topPanel.Controls.Add(this.labelTitle);
        this.topPanel.Controls.Add(this.labelVersion);
        this.topPanel.Controls.Add(this.pictureBoxLogo);
        this.topPanel.Controls.Add(this.labelWarning);
        this.topPanel.Controls.Add(this.panelBottom);
        this.topPanel.Controls.Add(this.panel1);
        this.topPanel.Name = StringTable.GetString(-231598811);
        // 
        // labelTitle
        // 
        resources.ApplyResources(this.labelTitle, StringTable.GetString(-231600239));
        this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);
        this.labelTitle.Name = StringTable.GetString(-231600239);
        // 
        // labelVersion
        // 
        resources.ApplyResources(this.labelVersion, StringTable.GetString(-231598772));
        this.labelVersion.Name = StringTable.GetString(-231598772);
        // 
        // pictureBoxLogo
        // 
        resources.ApplyResources(this.pictureBoxLogo, StringTable.GetString(-231598758));
        this.pictureBoxLogo.Image = LocalizedResources.GetImage31();
        this.pictureBoxLogo.Name = StringTable.GetString(-231598758);
        this.pictureBoxLogo.TabStop = false;
        // 
        // labelWarning
        // 
        resources.ApplyResources(this.labelWarning, StringTable.GetString(-231601678));
        this.labelWarning.Name = StringTable.GetString(-231601678);
        // 
        // panelBottom
        // 
        resources.ApplyResources(this.panelBottom, StringTable.GetString(-231601536));
        this.panelBottom.Controls.Add(this.pictureBoxLink1);
        this.panelBottom.Name = StringTable.GetString(-231601536);
        // 
        // pictureBoxLink1
        // 
        resources.ApplyResources(this.pictureBoxLink1, StringTable.GetString(-231598740));
        this.pictureBoxLink1.Cursor = System.Windows.Forms.Cursors.Hand;
        this.pictureBoxLink1.Image = LocalizedResources.GetImage4();
        this.pictureBoxLink1.Name = StringTable.GetString(-231598740);
        this.pictureBoxLink1.TabStop = false;
        this.pictureBoxLink1.Click += new System.EventHandler(this.PictureBoxLink1Click);
        // 
        // panel1
        // 
        resources.ApplyResources(this.panel1, StringTable.GetString(-231601507));
        this.panel1.Controls.Add(this.pictureBoxLink2);
        this.panel1.Name = StringTable.GetString(-231601507);
        // 
        // pictureBoxLink2
        // 
        resources.ApplyResources(this.pictureBoxLink2, StringTable.GetString(-231598734));
        this.pictureBoxLink2.Cursor = System.Windows.Forms.Cursors.Hand;
        this.pictureBoxLink2.Image = LocalizedResources.GetImage22();
        this.pictureBoxLink2.Name = StringTable.GetString(-231598734);
        this.pictureBoxLink2.TabStop = false;
        this.pictureBoxLink2.Click += new System.EventHandler(this.PictureBoxLink2Click);
        // 
        // AboutBox
        // 
        resources.ApplyResources(this, StringTable.GetString(-231603403));
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.topPanel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringTable.GetString(-231598950);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.topPanel.ResumeLayout(false);
        this.topPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
        this.panelBottom.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLink1)).EndInit();
        this.panel1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLink2)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
