/*
 * Progress dialog whose bar runs from 0 to 1000. Callers set TotalBytes, pass byte counts to
 * AddProgress, and disable the cancel button to stop the user from closing the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class ProgressForm : Form
{
	IContainer components = null;

	public long TotalBytes;
	double progressed = 0;

	public ProgressBar progressBar;
	public Button cancelButton;
	public Label detailLabel;
	public Label statusLabel;

	public ProgressForm()
	{
		InitializeComponent();
	}

	public bool GetCancelEnabled()
	{
		return cancelButton.Enabled;
	}

	public void SetCancelEnabled(bool enabled)
	{
		cancelButton.Enabled = enabled;
	}

	public void AddProgressInt(int steps)
	{
		AddProgress(steps);
	}

	public void AddProgress(long steps)
	{
		progressed += steps;
		// Skipped when TotalBytes is zero or negative, which also rules out a division by zero.
		if (TotalBytes > 0)
		{
			// Scales to parts per thousand and clamps to the bar's range; for example, 1000 of
			// 4000 bytes gives 250.
			progressBar.Value = (int)Math.Min(progressBar.Maximum, Math.Max(0, progressed * 1000 / TotalBytes));
		}
	}

	/// <summary>
	/// Closing is refused while the cancel button is disabled.
	/// </summary>
	void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
	{
		if (!cancelButton.Enabled)
		{
			e.Cancel = true;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
		progressBar = new System.Windows.Forms.ProgressBar();
		cancelButton = new System.Windows.Forms.Button();
		detailLabel = new System.Windows.Forms.Label();
		statusLabel = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// progressBar1
		// 
		resources.ApplyResources(this.progressBar, "progressBar1");
		this.progressBar.Maximum = 1000;
		this.progressBar.Name = "progressBar1";
		// 
		// button2
		// 
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		resources.ApplyResources(this.cancelButton, "button2");
		this.cancelButton.Name = "button2";
		this.cancelButton.UseVisualStyleBackColor = true;
		// 
		// label1
		// 
		resources.ApplyResources(this.detailLabel, "label1");
		this.detailLabel.Name = "label1";
		// 
		// label2
		// 
		this.statusLabel.AutoEllipsis = true;
		resources.ApplyResources(this.statusLabel, "label2");
		this.statusLabel.Name = "label2";
		// 
		// ProgressDialog
		// 
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.SystemColors.ControlLightLight;
		this.CancelButton = this.cancelButton;
		this.Controls.Add(this.statusLabel);
		this.Controls.Add(this.detailLabel);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.progressBar);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "ProgressDialog";
		this.ShowInTaskbar = false;
		this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressForm_FormClosing);
		this.ResumeLayout(false);
		this.PerformLayout();

	}
}
