using System;
using System.Drawing;
using System.Windows.Forms;

public sealed class SerialNumberForm : Form
{
	private System.ComponentModel.IContainer components = null;
	private TextBox serialTextBox;
	private Panel borderPanel;
	private Panel buttonPanel;
	private Button saveButton;
	private Button cancelButton;
	private Panel contentPanel;
	private FlowLayoutPanel flowLayoutPanel;
	private Label titleLabel;
	private Label descriptionLabel;
	private RadioButton firstRadioButton;
	private RadioButton secondRadioButton;
	private Label serialLabel;
	private Label hintLabel;
	public SerialNumberForm()
	{
		this.InitializeComponent();
		this.CenterToScreen();
	}
	private void OnSaveClick(object sender, System.EventArgs e)
	{
		if (!this.firstRadioButton.Checked && !this.secondRadioButton.Checked)
		{
			MessageBox.Show(LocalizedResources.GetText133());
			return;
		}
		string serialNumber = this.serialTextBox.Text.Trim();
		if (serialNumber.Length == 0)
		{
			MessageBox.Show(LocalizedResources.GetText138());
			return;
		}
		if (Program.MainContext.VerifySerialNumber(serialNumber))
		{
			RenteVia.Properties.Settings.Default.serialNumber = serialNumber;
			RenteVia.Properties.Settings.Default.Save();
			Program.MainContext.MarkRegistered();
			string message = LocalizedResources.GetText161() + "\n" + (this.firstRadioButton.Checked ? LocalizedResources.GetText23() : LocalizedResources.GetText21()) + StringTable.GetString(-231600655);
			if (this.firstRadioButton.Checked)
			{
				message = message + StringTable.GetString(-231600887) + LocalizedResources.GetText152();
			}
			MessageBox.Show(message, LocalizedResources.GetText160());
			this.Close();
			return;
		}
		this.serialTextBox.Focus();
		MessageBox.Show(LocalizedResources.GetText145());
	}
	private void OnCancelClick(object sender, System.EventArgs e)
	{
		this.Close();
	}
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(SerialNumberForm));
		this.serialTextBox = new TextBox();
		this.borderPanel = new Panel();
		this.buttonPanel = new Panel();
		this.saveButton = new Button();
		this.cancelButton = new Button();
		this.contentPanel = new Panel();
		this.flowLayoutPanel = new FlowLayoutPanel();
		this.titleLabel = new Label();
		this.descriptionLabel = new Label();
		this.firstRadioButton = new RadioButton();
		this.secondRadioButton = new RadioButton();
		this.serialLabel = new Label();
		this.hintLabel = new Label();
		this.borderPanel.SuspendLayout();
		this.buttonPanel.SuspendLayout();
		this.contentPanel.SuspendLayout();
		this.flowLayoutPanel.SuspendLayout();
		this.SuspendLayout();
		componentResourceManager.ApplyResources(this.serialTextBox, "editTextBox1");
		this.serialTextBox.Name = "editTextBox1";
		this.borderPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
		this.borderPanel.Controls.Add(this.buttonPanel);
		componentResourceManager.ApplyResources(this.borderPanel, "panel2");
		this.borderPanel.Name = "panel2";
		this.buttonPanel.BackColor = System.Drawing.SystemColors.Control;
		this.buttonPanel.Controls.Add(this.saveButton);
		this.buttonPanel.Controls.Add(this.cancelButton);
		componentResourceManager.ApplyResources(this.buttonPanel, "panel1");
		this.buttonPanel.Name = "panel1";
		componentResourceManager.ApplyResources(this.saveButton, "buttonSavePassword");
		this.saveButton.Name = "buttonSavePassword";
		this.saveButton.UseVisualStyleBackColor = true;
		this.saveButton.Click += new System.EventHandler(this.OnSaveClick);
		componentResourceManager.ApplyResources(this.cancelButton, "button10");
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Name = "button10";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
		componentResourceManager.ApplyResources(this.contentPanel, "panel5");
		this.contentPanel.Controls.Add(this.flowLayoutPanel);
		this.contentPanel.Name = "panel5";
		componentResourceManager.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel1");
		this.flowLayoutPanel.Controls.Add(this.titleLabel);
		this.flowLayoutPanel.Controls.Add(this.descriptionLabel);
		this.flowLayoutPanel.Controls.Add(this.firstRadioButton);
		this.flowLayoutPanel.Controls.Add(this.secondRadioButton);
		this.flowLayoutPanel.Controls.Add(this.serialLabel);
		this.flowLayoutPanel.Controls.Add(this.serialTextBox);
		this.flowLayoutPanel.Controls.Add(this.hintLabel);
		this.flowLayoutPanel.Name = "flowLayoutPanel1";
		componentResourceManager.ApplyResources(this.titleLabel, "label1");
		this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);
		this.titleLabel.Name = "label1";
		componentResourceManager.ApplyResources(this.descriptionLabel, "label3");
		this.descriptionLabel.Name = "label3";
		componentResourceManager.ApplyResources(this.firstRadioButton, "radioButton1");
		this.firstRadioButton.Name = "radioButton1";
		this.firstRadioButton.TabStop = true;
		this.firstRadioButton.UseVisualStyleBackColor = true;
		componentResourceManager.ApplyResources(this.secondRadioButton, "radioButton2");
		this.secondRadioButton.Name = "radioButton2";
		this.secondRadioButton.TabStop = true;
		this.secondRadioButton.UseVisualStyleBackColor = true;
		componentResourceManager.ApplyResources(this.serialLabel, "label2");
		this.serialLabel.Name = "label2";
		componentResourceManager.ApplyResources(this.hintLabel, "label4");
		this.hintLabel.Name = "label4";
		this.AcceptButton = this.saveButton;
		componentResourceManager.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.White;
		this.CancelButton = this.cancelButton;
		this.Controls.Add(this.borderPanel);
		this.Controls.Add(this.contentPanel);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "PasswordChangeForm";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.borderPanel.ResumeLayout(false);
		this.buttonPanel.ResumeLayout(false);
		this.contentPanel.ResumeLayout(false);
		this.contentPanel.PerformLayout();
		this.flowLayoutPanel.ResumeLayout(false);
		this.flowLayoutPanel.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
