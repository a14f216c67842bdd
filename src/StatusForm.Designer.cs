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

    private void InitializeComponent()
    {
        this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.label4 = new System.Windows.Forms.Label();
        this.labelVersion = new System.Windows.Forms.Label();
        this.labelCreatedBy = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.textBoxInfo = new System.Windows.Forms.TextBox();
        this.labelMachineInfos = new System.Windows.Forms.TextBox();
        this.tableLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanel: one column, one row per control
        // 
        this.tableLayoutPanel.ColumnCount = 1;
        this.tableLayoutPanel.Controls.Add(this.label4, 0, 0);
        this.tableLayoutPanel.Controls.Add(this.labelVersion, 0, 1);
        this.tableLayoutPanel.Controls.Add(this.labelCreatedBy, 0, 2);
        this.tableLayoutPanel.Controls.Add(this.label2, 0, 3);
        this.tableLayoutPanel.Controls.Add(this.label3, 0, 4);
        this.tableLayoutPanel.Controls.Add(this.textBoxInfo, 0, 5);
        this.tableLayoutPanel.Controls.Add(this.labelMachineInfos, 0, 6);
        this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(9);
        this.tableLayoutPanel.RowCount = 7;
        // 
        // labels
        // 
        this.label4.AutoSize = true;
        this.labelVersion.AutoSize = true;
        this.labelCreatedBy.AutoSize = true;
        this.label2.AutoSize = true;
        this.label3.AutoSize = true;
        // 
        // textBoxInfo, labelMachineInfos
        // 
        this.textBoxInfo.Multiline = true;
        this.textBoxInfo.ReadOnly = true;
        this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.textBoxInfo.Size = new System.Drawing.Size(370, 80);
        this.textBoxInfo.TabIndex = 0;
        this.labelMachineInfos.Multiline = true;
        this.labelMachineInfos.ReadOnly = true;
        this.labelMachineInfos.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.labelMachineInfos.Size = new System.Drawing.Size(370, 80);
        this.labelMachineInfos.TabIndex = 1;
        // 
        // StatusForm
        // 
        this.BackColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(400, 300);
        this.Controls.Add(this.tableLayoutPanel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.tableLayoutPanel.ResumeLayout(false);
        this.tableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
    }
}
