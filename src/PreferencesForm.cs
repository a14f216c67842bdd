/*
 * Settings dialog that copies stored preferences into its controls, then writes them back when OK
 * is pressed. The update-check, dot-resource and language choices are saved only on OK. The
 * link-local and password toggles act at once through VolumeManager and VolumeRegistry, so Cancel
 * does not undo them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using RenteVia.Properties;

public sealed class PreferencesForm : Form
{
	/// <summary>
	/// Set on any mouse click on the language box, whether or not the selection changes; OK reads
	/// it to decide whether to show the language notice.
	/// </summary>
	bool languageChanged;

	IContainer components = null;
	FlowLayoutPanel flowLayoutPanel;
	Label titleLabel;
	CheckBox checkForUpdatesCheckBox;
	CheckBox hideDotResourcesCheckBox;
	Panel buttonPanel;
	Button okButton, cancelButton;
	CheckBox linkLocalCheckBox;
	TableLayoutPanel passwordTable;
	CheckBox passwordEnabledCheckBox;
	Button passwordChangeButton;
	TableLayoutPanel languageTable;
	Label languageLabel;
	ComboBox languageComboBox;

	public PreferencesForm()
	{
		InitializeComponent();

		checkForUpdatesCheckBox.Checked = Settings.Default.checkForUpdates;
		hideDotResourcesCheckBox.Checked = Settings.Default.hideDotResources;

		List<CultureInfo> cult = new List<CultureInfo>();

		// The available languages come as one pipe-separated string; an entry that is not a known
		// culture name is logged and left out of the list.
		foreach (string c in LocalizedResources.GetText1().Split('|'))
		{
			try
			{
				cult.Add(CultureInfo.GetCultureInfo(c));
			}
			catch (Exception ee)
			{
				AppHelper.LogDebug("Invalid language: " + c, ee);
			}
		}

		languageComboBox.DataSource = cult;
		languageComboBox.DisplayMember = "DisplayName";

		if (!string.IsNullOrEmpty(Settings.Default.lang))
		{
			try
			{
				// Selects the saved culture in the list; a saved name that cannot be parsed is
				// only logged.
				languageComboBox.SelectedItem = CultureInfo.GetCultureInfo(Settings.Default.lang);
			}
			catch (Exception ee)
			{
				AppHelper.LogDebug("Invalid selected language: ", ee);
			}
		}

		linkLocalCheckBox.Checked = VolumeManager.IsLinkLocal();
		passwordEnabledCheckBox.Checked = Settings.Default.apw;
		passwordChangeButton.Enabled = Settings.Default.apw;
	}

	void okButton_Click(object sender, EventArgs e)
	{
		try
		{
			Settings.Default.checkForUpdates = checkForUpdatesCheckBox.Checked;
			Settings.Default.hideDotResources = hideDotResourcesCheckBox.Checked;
			// CultureInfo.ToString returns the culture name, for example "de-DE", which the
			// startup code later passes back to GetCultureInfo; an empty language list leaves
			// SelectedItem null, and the resulting exception is caught below and shown.
			Settings.Default.lang = languageComboBox.SelectedItem.ToString();

			if (languageChanged)
			{
				MessageBox.Show(LocalizedResources.GetText157(), LocalizedResources.GetText46());
			}

			// Save runs before Close so that the new values are on disk even if closing fails.
			Settings.Default.Save();
			Close();
		}
		catch (Exception ee)
		{
			AppHelper.LogError(ee.ToString());
			MessageBox.Show(ee.Message);
		}
	}

	void cancelButton_Click(object sender, EventArgs e)
	{
		Close();
	}

	void passwordEnabled_MouseDown(object sender, MouseEventArgs e)
	{
		try
		{
			// With no app password set, a new one is requested and installed; otherwise the
			// current one must be entered before protection is removed.
			if (!Settings.Default.apw)
			{
				PasswordForm2 changePw = new PasswordForm2();
				if (changePw.ShowDialog() == DialogResult.OK)
				{
					// SetPasswordProvider also sets the apw flag and re-saves the vault list under
					// the new protector.
					VolumeRegistry.SetPasswordProvider(new StringProtector(changePw.NewPassword()));
					passwordChangeButton.Enabled = true;
					passwordEnabledCheckBox.Checked = true;
				}
			}
			else
			{
				LoginDialog pw = new LoginDialog();
				DialogResult pwResult = pw.ShowDialog();

				if (pwResult.Equals(DialogResult.Cancel))
				{
					return;
				}

				// Passing null stores the vault list unencrypted from now on and clears the apw
				// flag.
				VolumeRegistry.SetPasswordProvider(null);
				passwordChangeButton.Enabled = false;
				passwordEnabledCheckBox.Checked = false;
			}
		}
		catch (Exception ee)
		{
			AppHelper.LogError(ee.ToString());
			MessageBox.Show(ee.Message);
		}
	}

	void passwordChange_Click(object sender, EventArgs e)
	{
		try
		{
			// The change dialog receives the decompressed vault string as stored in the settings.
			PasswordForm2 changePw = new PasswordForm2(CryptoHelper.DecompressString(Settings.Default.volumes));
			if (changePw.ShowDialog() == DialogResult.OK)
			{
				VolumeRegistry.SetPasswordProvider(new StringProtector(changePw.NewPassword()));
			}
		}
		catch (Exception ee)
		{
			AppHelper.LogError(ee.ToString());
			MessageBox.Show(ee.Message);
		}
	}

	void linkLocal_MouseDown(object sender, MouseEventArgs e)
	{
		try
		{
			VolumeManager.ToggleLinkLocal();
		}
		catch (Exception ee)
		{
			AppHelper.LogError(ee.ToString());
			MessageBox.Show(ee.Message);
		}
	}

	void languageComboBox_MouseClick(object sender, MouseEventArgs e)
	{
		try
		{
			languageChanged = true;
		}
		catch (Exception ee)
		{
			AppHelper.LogError(ee.ToString());
			MessageBox.Show(ee.Message);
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

	/// <summary>
	/// Builds the layout, takes text and positions from the form's resources, and wires the
	/// checkbox MouseDown, combo box MouseClick and button Click handlers.
	/// </summary>
	void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencesForm));
		this.flowLayoutPanel = new FlowLayoutPanel();
		this.titleLabel = new Label();
		this.linkLocalCheckBox = new CheckBox();
		this.checkForUpdatesCheckBox = new CheckBox();
		this.hideDotResourcesCheckBox = new CheckBox();
		this.passwordTable = new TableLayoutPanel();
		this.passwordEnabledCheckBox = new CheckBox();
		this.passwordChangeButton = new Button();
		this.languageTable = new TableLayoutPanel();
		this.languageLabel = new Label();
		this.languageComboBox = new ComboBox();
		this.buttonPanel = new Panel();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.flowLayoutPanel.SuspendLayout();
		this.passwordTable.SuspendLayout();
		this.languageTable.SuspendLayout();
		this.buttonPanel.SuspendLayout();
		this.SuspendLayout();
		// 
		// flowLayoutPanel1
		// 
		resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel1");
		this.flowLayoutPanel.Controls.Add(this.titleLabel);
		this.flowLayoutPanel.Controls.Add(this.linkLocalCheckBox);
		this.flowLayoutPanel.Controls.Add(this.checkForUpdatesCheckBox);
		this.flowLayoutPanel.Controls.Add(this.hideDotResourcesCheckBox);
		this.flowLayoutPanel.Controls.Add(this.passwordTable);
		this.flowLayoutPanel.Controls.Add(this.languageTable);
		this.flowLayoutPanel.Name = "flowLayoutPanel1";
		// 
		// label1
		// 
		resources.ApplyResources(this.titleLabel, "label1");
		this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
		this.titleLabel.Name = "label1";
		// 
		// cb_linklocal
		// 
		resources.ApplyResources(this.linkLocalCheckBox, "cb_linklocal");
		this.linkLocalCheckBox.Name = "cb_linklocal";
		this.linkLocalCheckBox.UseVisualStyleBackColor = true;
		this.linkLocalCheckBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.linkLocal_MouseDown);
		// 
		// checkBox1
		// 
		resources.ApplyResources(this.checkForUpdatesCheckBox, "checkBox1");
		this.checkForUpdatesCheckBox.Name = "checkBox1";
		this.checkForUpdatesCheckBox.UseVisualStyleBackColor = true;
		// 
		// aai
		// 
		resources.ApplyResources(this.hideDotResourcesCheckBox, "aai");
		this.hideDotResourcesCheckBox.Name = "aai";
		this.hideDotResourcesCheckBox.UseVisualStyleBackColor = true;
		// 
		// tableLayoutPanel2
		// 
		resources.ApplyResources(this.passwordTable, "tableLayoutPanel2");
		this.passwordTable.Controls.Add(this.passwordEnabledCheckBox, 0, 1);
		this.passwordTable.Controls.Add(this.passwordChangeButton, 1, 1);
		this.passwordTable.Name = "tableLayoutPanel2";
		// 
		// passwordEnabled
		// 
		resources.ApplyResources(this.passwordEnabledCheckBox, "passwordEnabled");
		this.passwordEnabledCheckBox.Name = "passwordEnabled";
		this.passwordEnabledCheckBox.UseVisualStyleBackColor = true;
		this.passwordEnabledCheckBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.passwordEnabled_MouseDown);
		// 
		// passwordChange
		// 
		resources.ApplyResources(this.passwordChangeButton, "passwordChange");
		this.passwordChangeButton.Name = "passwordChange";
		this.passwordChangeButton.UseVisualStyleBackColor = true;
		this.passwordChangeButton.Click += new System.EventHandler(this.passwordChange_Click);
		// 
		// tableLayoutPanel3
		// 
		resources.ApplyResources(this.languageTable, "tableLayoutPanel3");
		this.languageTable.Controls.Add(this.languageLabel, 0, 0);
		this.languageTable.Controls.Add(this.languageComboBox, 2, 0);
		this.languageTable.Name = "tableLayoutPanel3";
		// 
		// label2
		// 
		resources.ApplyResources(this.languageLabel, "label2");
		this.languageLabel.Name = "label2";
		// 
		// comboBox1
		// 
		this.languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.languageComboBox.FormattingEnabled = true;
		resources.ApplyResources(this.languageComboBox, "comboBox1");
		this.languageComboBox.Name = "comboBox1";
		this.languageComboBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.languageComboBox_MouseClick);
		// 
		// panel1
		// 
		resources.ApplyResources(this.buttonPanel, "panel1");
		this.buttonPanel.Controls.Add(this.okButton);
		this.buttonPanel.Controls.Add(this.cancelButton);
		this.buttonPanel.Name = "panel1";
		// 
		// button1
		// 
		resources.ApplyResources(this.okButton, "button1");
		this.okButton.Name = "button1";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += new System.EventHandler(this.okButton_Click);
		// 
		// button2
		// 
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		resources.ApplyResources(this.cancelButton, "button2");
		this.cancelButton.Name = "button2";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
		// 
		// SettingsDialog
		// 
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.White;
		this.Controls.Add(this.buttonPanel);
		this.Controls.Add(this.flowLayoutPanel);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "SettingsDialog";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.flowLayoutPanel.ResumeLayout(false);
		this.flowLayoutPanel.PerformLayout();
		this.passwordTable.ResumeLayout(false);
		this.passwordTable.PerformLayout();
		this.languageTable.ResumeLayout(false);
		this.languageTable.PerformLayout();
		this.buttonPanel.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();

	}
}
