/*
 * A wizard form that walks the user through tab pages to create a new encrypted folder mount,
 * attach an existing one, or change the drive letter and options of an existing mount. The mode
 * field picks the flow, and the public Switch and Edit methods remove tab pages and then rerun
 * PrepareForm, so a caller chooses the flow after construction and before showing the form. Next
 * validates the current page, or every page on the last input step, and on that step CreateMount
 * builds or updates a CryptoMount, writes its settings, mounts it and saves the vault list through
 * Program.MainContext. The finish page then offers a backup of the configuration file and opening
 * the mounted drive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using RenteVia.CloudStorageProvider;
using AlphaFS = Alphaleonis.Win32.Filesystem;

public sealed class MainForm2 : Form
{
	/// <summary>
	/// Shared by all instances: the parameterless constructor sets it to true and OnFormClosed sets
	/// it back to false, so other code can read whether a wizard is currently shown.
	/// </summary>
	public static bool IsWindowOpen = false;

	/// <summary>
	/// Flow selector read through the Is...Mode predicates: 0 and 2 create, 1 and 3 open, 2 and 3
	/// are basic, 0 and 1 are advanced, and 4 and 5 are edit modes set by EditMount.
	/// </summary>
	private int mode = 0;

	/// <summary>
	/// Set by CreateMount, either to a new mount or to editedMount; OnCloseClick and SaveBackup
	/// read it, so they only work once CreateMount has succeeded.
	/// </summary>
	private CryptoMount newMount = null;

	/// <summary>
	/// Set only by EditMount; PrepareForm in edit mode, IsOtherDrive, IsOtherMount and
	/// CheckPassword dereference it, so they need EditMount to have run first.
	/// </summary>
	private CryptoMount editedMount = null;

	private System.ComponentModel.IContainer components = null;

	private SilentTabControl wizardTabs;

	private TabPage locationPage;

	private TabPage passwordPage;

	private Panel buttonPanel;

	private Label locationHintLabel;

	private Label locationDescriptionLabel;

	private Label locationTitleLabel;

	private Label resultPathLabel;

	private Label resultPathCaptionLabel;

	private Label folderNameCaptionLabel;

	private Button browseButton;

	private TextBox folderTextBox;

	private Button nextButton;

	private Button closeButton;

	private Panel buttonBorderPanel;

	private TabPage drivePage;

	private Button backButton;

	private FolderBrowserDialog folderBrowserDialog;

	private CheckBox keepPasswordCheckBox;

	private Label passwordDescriptionLabel;

	private Label passwordTitleLabel;

	private ComboBox driveComboBox;

	private Label driveCaptionLabel;

	private Label driveDescriptionLabel;

	private Label driveTitleLabel;

	private TabPage settingsPage;

	private FlowLayoutPanel settingsFlowPanel;

	private Label settingsTitleLabel;

	private Panel keySizePanel;

	private Label keySizeCaptionLabel;

	private Label volumeNameCaptionLabel;

	private Panel volumeNamePanel;

	private TextBox volumeNameTextBox;

	private ComboBox keySizeComboBox;

	private Panel chunkSizePanel;

	private Label chunkSizeCaptionLabel;

	private TextBox chunkSizeTextBox;

	private Label chunkSizeUnitLabel;

	private CheckBox rememberSettingsCheckBox;

	private CheckBox defaultModeCheckBox;

	private FlowLayoutPanel locationFlowPanel;

	private FlowLayoutPanel passwordFlowPanel;

	private FlowLayoutPanel driveFlowPanel;

	private Panel folderPanel;

	private Label errorLabel;

	private PictureBox errorPictureBox;

	private CheckBox encryptNamesCheckBox;

	private TabPage welcomePage;

	private FlowLayoutPanel welcomeFlowPanel;

	private Label welcomeTitleLabel;

	private Label welcomeDescriptionLabel;

	private RadioButton createRadioButton;

	private RadioButton openRadioButton;

	private OpenFileDialog configOpenFileDialog;

	private Panel configFilePanel;

	private TextBox configFileTextBox;

	private Button configFileBrowseButton;

	private CheckBox customConfigCheckBox;

	private FlowLayoutPanel resultPathPanel;

	private FlowLayoutPanel folderNamePanel;

	private TextBox folderNameTextBox;

	private FlowLayoutPanel driveSelectionPanel;

	private CheckBox forceNetworkCheckBox;

	private CheckBox forceFixedCheckBox;

	private Label passwordHintLabel;

	private Label passwordNoteLabel;

	private TabPage finishPage;

	private FlowLayoutPanel finishFlowPanel;

	private Label finishTitleLabel;

	private Label finishDescriptionLabel;

	private Label finishNoteLabel;

	private Panel backupPanel;

	private Button backupButton;

	private Label driveNoteLabel;

	private TableLayoutPanel finishTablePanel;

	private PictureBox finishPictureBox;

	private CheckBox openAfterFinishCheckBox;

	private SaveFileDialog backupSaveFileDialog;

	private TableLayoutPanel optionsTablePanel;

	private CheckBox forceRemovableCheckBox;

	private CheckBox useSystemMountCheckBox;

	private ToolTip toolTip;

	private LinkLabel helpLinkLabel;

	private Label settingsDescriptionLabel;

	private LinkLabel settingsLinkLabel;

	private RenteVia.Controls.PasswordSetter passwordSetter;

	private TableLayoutPanel providerTablePanel;

	private RadioButton customFolderRadioButton;

	private RadioButton skyDriveRadioButton;

	private RadioButton googleDriveRadioButton;

	private RadioButton dropboxRadioButton;

	private ListView folderListView;

	private ColumnHeader folderColumnHeader;

	private TableLayoutPanel errorTablePanel;

	private RadioButton noProviderRadioButton;

	private RadioButton sugarSyncRadioButton;

	private RadioButton boxRadioButton;

	/// <summary>
	/// Builds the controls and jumps straight to the last tab page, without running PrepareForm or
	/// setting IsWindowOpen.
	/// </summary>
	public MainForm2(string text)
	{
		this.InitializeComponent();

		this.wizardTabs.SelectedIndex = this.wizardTabs.TabPages.Count - 1;
	}

	/// <summary>
	/// The welcome page is removed here, so a default wizard starts on the location page;
	/// ReopenAsFirstPage puts it back in front. Errors are logged and shown instead of thrown, so
	/// the caller still receives a form.
	/// </summary>
	public MainForm2()
	{
		try
		{
			this.InitializeComponent();

			MainForm2.IsWindowOpen = true;

			this.wizardTabs.TabPages.Remove(this.welcomePage);

			this.PrepareForm();
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex + ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex + ex.Message);
		}
	}

	private bool IsCreateMode()
	{
		return (this.mode == 0 || this.mode == 2);
	}

	private bool IsOpenMode()
	{
		return (this.mode == 1 || this.mode == 3);
	}

	/// <summary>
	/// Edit modes 4 and 5 are neither basic nor advanced, so branches that test only IsAdvancedMode
	/// or IsBasicMode skip edit mode unless they also test IsEditMode.
	/// </summary>
	private bool IsBasicMode()
	{
		return (this.mode == 2 || this.mode == 3);
	}

	private bool IsAdvancedMode()
	{
		return (this.mode == 0 || this.mode == 1);
	}

	/// <summary>
	/// Compares the first tab page with the welcome page, so it needs at least one page in the
	/// control; OnTabChanged returns early when there are none.
	/// </summary>
	private bool HasWelcomePage()
	{
		return this.wizardTabs.TabPages[0].Equals(this.welcomePage);
	}

	/// <summary>
	/// With a welcome page or in create mode the finish page is last, so the last input step sits
	/// one before it. Open mode without a welcome page has no finish page, so the last tab is the
	/// input step. Example: advanced create without welcome has location, drive, password, settings
	/// and finish, giving 5 tabs and index 3. Edit mode keeps drive and settings only, giving 2
	/// tabs and index 1.
	/// </summary>
	private int GetLastInputStep()
	{
		if (!this.HasWelcomePage() && !this.IsCreateMode())
		{
			return this.wizardTabs.TabCount - 1;
		}

		return this.wizardTabs.TabCount - 2;
	}

	private bool IsLastInputStep()
	{
		return this.wizardTabs.SelectedIndex == this.GetLastInputStep();
	}

	private bool IsEditMode()
	{
		return this.mode == 4 || this.mode == 5;
	}

	/// <summary>
	/// Rerun after every mode switch, so it must be repeatable: it rebuilds the drive letter list
	/// from scratch, rebinds the key sizes, and loads either the edited mount's values or the
	/// provider buttons.
	/// </summary>
	private void PrepareForm()
	{
		this.UpdateResultPath();

		this.UpdateNavigationButtons();

		if (AppHelper.IsRestricted)
		{
			this.forceNetworkCheckBox.Visible = false;
		}

		// Character codes 67 to 90 give the letters C to Z, so A and B are never offered.
		System.Collections.Specialized.StringCollection letters = new System.Collections.Specialized.StringCollection();

		for (int i = 67; i <= 90; i++)
		{
			letters.Add(Convert.ToChar(i).ToString());
		}

		DriveInfo[] drives = DriveInfo.GetDrives();

		// In edit mode IsBasicMode is false, so the condition is always true and every drive
		// except the edited mount's own letter is removed. That letter stays available even while
		// the mount occupies it.
		if (this.IsEditMode())
		{
			foreach (DriveInfo drive in drives.Where(this.IsOtherDrive))
			{
				if (!this.IsBasicMode() || Program.MainContext.CurrentVault().DriveLetter().Length == 0 || !drive.Name.Substring(0, 1).ToUpper().Equals(Program.MainContext.CurrentVault().DriveLetter().Substring(0, 1).ToUpper()))
				{
					letters.Remove(drive.Name.Substring(0, 1).ToUpper());
				}
			}
		}
		else
		{
			// Every existing drive letter is removed, except that in basic mode the current
			// vault's letter is kept so it can be reused. Example: a basic vault mounted on X:
			// leaves X in the list.
			foreach (DriveInfo drive in drives)
			{
				if (!this.IsBasicMode() || Program.MainContext.CurrentVault().DriveLetter().Length == 0 || !drive.Name.Substring(0, 1).ToUpper().Equals(Program.MainContext.CurrentVault().DriveLetter().Substring(0, 1).ToUpper()))
				{
					letters.Remove(drive.Name.Substring(0, 1).ToUpper());
				}
			}
		}

		// Advanced mode also reserves the letters of all registered vaults, whether or not they
		// are mounted.
		if (this.IsAdvancedMode())
		{
			foreach (CryptoMount mount in Program.MainContext.Vaults)
			{
				letters.Remove(mount.DriveLetter().Substring(0, 1));
			}
		}

		// In edit mode only the other vaults reserve their letters, so the edited mount can keep
		// its own.
		if (this.IsEditMode())
		{
			foreach (CryptoMount mount in Program.MainContext.Vaults.Where(this.IsOtherMount))
			{
				letters.Remove(mount.DriveLetter().Substring(0, 1));
			}
		}

		this.driveComboBox.Items.Clear();

		foreach (string letter in letters)
		{
			this.driveComboBox.Items.Add(letter + ":");
		}

		// Defaults to the last free letter, for example Z: when it is free. An empty list gives
		// index -1, which leaves nothing selected.
		this.driveComboBox.SelectedIndex = this.driveComboBox.Items.Count - 1;

		// Items have the form "X:", so this selection only takes effect when the stored drive
		// letter equals one of those strings.
		if (this.IsBasicMode() && Program.MainContext.CurrentVault().DriveLetter().Length > 0)
		{
			this.driveComboBox.SelectedItem = Program.MainContext.CurrentVault().DriveLetter();
		}

		// Display and value members are both "Key", so SelectedValue is the key itself;
		// CreateMount parses it with int.Parse, and 256 is preselected.
		this.keySizeComboBox.DataSource = new BindingSource(CryptorSettings.KeySizeNames, null);

		this.keySizeComboBox.DisplayMember = "Key";

		this.keySizeComboBox.ValueMember = "Key";

		this.keySizeComboBox.SelectedValue = 256;

		// Registered users get default mode checked in advance; OnDefaultModeClick stops
		// unregistered users from turning it on.
		if (Program.MainContext.IsRegistered())
		{
			this.defaultModeCheckBox.Checked = true;
		}

		ImageList imageList = new ImageList();

		imageList.Images.Add(LocalizedResources.GetImage25());

		imageList.ImageSize = new Size(16, 16);

		this.folderListView.LargeImageList = imageList;

		this.folderListView.SmallImageList = imageList;

		this.folderListView.Columns[0].Width = this.folderListView.Columns[0].Width - 2;

		this.folderListView.FullRowSelect = true;

		// Loads the edited mount into the controls so that CreateMount writes the same values back
		// unless the user changes them.
		if (this.IsEditMode())
		{
			foreach (object item in this.driveComboBox.Items)
			{
				if (item.Equals(this.editedMount.DriveLetter()))
				{
					this.driveComboBox.SelectedItem = item;

					break;
				}
			}

			this.driveComboBox.SelectedItem = this.editedMount.DriveLetter();

			this.keepPasswordCheckBox.Checked = this.editedMount.keepPassword;

			this.volumeNameTextBox.Text = this.editedMount.VolumeName();

			this.keySizeComboBox.SelectedValue = this.editedMount.Volume().KeySizeBits;

			this.chunkSizeTextBox.Text = this.editedMount.Volume().ChunkSize.ToString();

			this.rememberSettingsCheckBox.Checked = this.editedMount.rememberSettings;

			this.forceRemovableCheckBox.Checked = this.editedMount.ForceRemovableMode();

			this.forceFixedCheckBox.Checked = this.editedMount.ForceFixedMode();

			this.encryptNamesCheckBox.Checked = this.editedMount.CanEncryptNames();

			this.useSystemMountCheckBox.Checked = this.editedMount.UseSystemMount();

			this.forceNetworkCheckBox.Checked = this.editedMount.ForceNetworkMode();

			this.defaultModeCheckBox.Checked = this.editedMount.Volume().IsDefaultMode();

			// A config file counts as custom when its path differs by ordinal string comparison
			// from LocalPath combined with the primary config file name.
			if (!this.editedMount.ConfigFile().Equals(AlphaFS.Path.Combine(this.editedMount.LocalPath(), CryptorSettings.PrimaryConfigFileName)))
			{
				this.customConfigCheckBox.Checked = true;

				this.configFileTextBox.Text = this.editedMount.ConfigFile();
			}

			// The location of an edited mount is fixed, so the provider choice is hidden.
			this.providerTablePanel.Visible = false;
		}
		else
		{
			// Each provider button is enabled only when its application is reported as installed
			// and returns a non-empty folder; no provider is selected at the start.
			Dropbox dropbox = new Dropbox();

			this.dropboxRadioButton.Enabled = dropbox.IsApplictionInstalled() && !String.IsNullOrEmpty(dropbox.GetFolder());

			GoogleDrive googleDrive = new GoogleDrive();

			this.googleDriveRadioButton.Enabled = googleDrive.IsApplictionInstalled() && !String.IsNullOrEmpty(googleDrive.GetFolder());

			SkyDrive skyDrive = new SkyDrive();

			this.skyDriveRadioButton.Enabled = skyDrive.IsApplictionInstalled() && !String.IsNullOrEmpty(skyDrive.GetFolder());

			SugarSync sugarSync = new SugarSync();

			this.sugarSyncRadioButton.Enabled = sugarSync.IsApplictionInstalled() && !String.IsNullOrEmpty(sugarSync.GetFolder());

			Box box = new Box();

			this.boxRadioButton.Enabled = box.IsApplictionInstalled() && !String.IsNullOrEmpty(box.GetFolder());

			this.noProviderRadioButton.Checked = true;
		}

		// EditMount makes the key size and chunk size panels visible before calling this, and this
		// step hides them again, so an edited volume keeps its stored key size and chunk size.
		if (this.IsEditMode())
		{
			this.folderPanel.Visible = true;

			this.keySizePanel.Visible = false;

			this.chunkSizePanel.Visible = false;
		}
	}

	/// <summary>
	/// Rebuilds the tab collection with the welcome page first and the remaining pages after it in
	/// their existing order, then prepares the form again.
	/// </summary>
	public void ReopenAsFirstPage()
	{
		Text = LocalizedResources.GetText230();

		List<TabPage> pages = new List<TabPage>();

		foreach (TabPage page in this.wizardTabs.TabPages)
		{
			pages.Add(page);
		}

		this.wizardTabs.TabPages.Clear();

		this.wizardTabs.TabPages.Add(this.welcomePage);

		this.wizardTabs.TabPages.AddRange(pages.ToArray());

		this.PrepareForm();
	}

	/// <summary>
	/// Basic create has no settings page; CreateMount then keeps the CryptorSettings defaults and
	/// takes default mode from the registration state.
	/// </summary>
	public void SwitchToBasicMode()
	{
		this.mode = 2;

		this.wizardTabs.TabPages.Remove(this.settingsPage);

		this.PrepareForm();
	}

	/// <summary>
	/// Open flow: there is no password page, ValidatePassword skips open mode, and CreateMount
	/// never sets a password here. The finish page is removed only without a welcome page, which
	/// matches the rule in GetLastInputStep.
	/// </summary>
	public void SwitchToImportMode()
	{
		this.mode = 1;

		Text = LocalizedResources.GetText187();

		this.locationTitleLabel.Text = Text;

		this.locationDescriptionLabel.Text = LocalizedResources.GetText185();

		this.locationHintLabel.Text = LocalizedResources.GetText184();

		this.folderNamePanel.Visible = false;

		this.resultPathPanel.Visible = false;

		this.wizardTabs.TabPages.Remove(this.passwordPage);

		if (!this.HasWelcomePage() && this.IsOpenMode())
		{
			this.wizardTabs.TabPages.Remove(this.finishPage);
		}

		this.keySizePanel.Visible = false;

		this.chunkSizePanel.Visible = false;

		this.defaultModeCheckBox.Visible = false;

		this.finishDescriptionLabel.Text = LocalizedResources.GetText182();

		this.finishNoteLabel.Text = LocalizedResources.GetText183();

		this.helpLinkLabel.Visible = false;

		this.openAfterFinishCheckBox.Text = LocalizedResources.GetText186();

		backupPanel.Hide();

		this.PrepareForm();
	}

	/// <summary>
	/// The mode is 4 when the mount keeps its password and 5 otherwise. LocalPath is split into
	/// parent folder and name so that UpdateResultPath in edit mode rebuilds the same path; the
	/// path must have a parent, since Parent is dereferenced. Only the drive and settings pages
	/// remain.
	/// </summary>
	public void EditMount(CryptoMount mount)
	{
		if (mount.keepPassword)
		{
			this.mode = 4;
		}
		else
		{
			this.mode = 5;
		}

		this.editedMount = mount;

		AlphaFS.DirectoryInfo folder = new AlphaFS.DirectoryInfo(this.editedMount.LocalPath());

		this.folderTextBox.Text = folder.Parent.ToString();

		this.folderNameTextBox.Text = folder.Name;

		this.wizardTabs.TabPages.Remove(this.passwordPage);

		this.wizardTabs.TabPages.Remove(this.locationPage);

		this.defaultModeCheckBox.Visible = false;

		this.wizardTabs.TabPages.Remove(this.finishPage);

		this.keySizePanel.Visible = true;

		this.chunkSizePanel.Visible = true;

		this.PrepareForm();
	}

	/// <summary>
	/// Runs the full import setup first, with mode 1 and its page removals, then switches to mode 3
	/// and drops settings, so PrepareForm runs twice. Without a welcome page only the location and
	/// drive pages remain.
	/// </summary>
	public void SwitchToBasicOpenMode()
	{
		this.SwitchToImportMode();

		this.mode = 3;

		this.wizardTabs.TabPages.Remove(this.settingsPage);

		this.PrepareForm();
	}

	/// <summary>
	/// Back is disabled on the first page. When a finish page exists, the page before it gets the
	/// GetText38 caption, and the finish page hides Back and Next and relabels Close. Without a
	/// finish page, the last page gets the GetText38 caption. Nothing here makes Back or Next
	/// visible again.
	/// </summary>
	public void UpdateNavigationButtons()
	{
		this.backButton.Enabled = this.wizardTabs.SelectedIndex == 0 ? false : true;

		this.nextButton.Text = LocalizedResources.GetText39();

		if ((this.HasWelcomePage() || this.IsCreateMode()) && this.wizardTabs.SelectedIndex == this.wizardTabs.TabCount - 2)
		{
			this.nextButton.Text = LocalizedResources.GetText38();
		}
		else if ((this.HasWelcomePage() || this.IsCreateMode()) && this.wizardTabs.SelectedIndex == this.wizardTabs.TabCount - 1)
		{
			this.backButton.Visible = false;

			this.nextButton.Visible = false;

			this.closeButton.Text = LocalizedResources.GetText37();
		}
		else if (this.wizardTabs.SelectedIndex == this.wizardTabs.TabCount - 1)
		{
			this.nextButton.Text = LocalizedResources.GetText38();
		}
	}

	/// <summary>
	/// All three buttons stay disabled while the step runs, and finally enables them again even
	/// after a validation error or a declined prompt returns early.
	/// </summary>
	private void OnNextClick(object sender, System.EventArgs e)
	{
		try
		{
			this.backButton.Enabled = false;

			this.nextButton.Enabled = false;

			this.closeButton.Enabled = false;

			try
			{
				// On the last input step all four validators run, so pages checked earlier are
				// checked again. Any validator exception shows its message and keeps the wizard on
				// the current page.
				if (this.wizardTabs.SelectedTab.Equals(this.locationPage) || this.IsLastInputStep())
				{
					this.ValidateLocation();
				}

				if ((this.wizardTabs.SelectedTab.Equals(this.passwordPage)) || this.IsLastInputStep())
				{
					this.ValidatePassword();
				}

				if (this.wizardTabs.SelectedTab.Equals(this.drivePage) || this.IsLastInputStep())
				{
					this.ValidateDrive();
				}

				if (this.wizardTabs.SelectedTab.Equals(this.settingsPage) || this.IsLastInputStep())
				{
					this.ValidateSettings();
				}
			}
			catch (System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);

				return;
			}

			// Choosing open on the welcome page switches to the import flow that matches basic or
			// advanced mode; the pages are removed before the index moves on, so Next lands on the
			// new page set.
			if (this.wizardTabs.SelectedTab.Equals(this.welcomePage))
			{
				if (!createRadioButton.Checked && openRadioButton.Checked)
				{
					if (this.IsAdvancedMode())
					{
						this.SwitchToImportMode();
					}
					else if (this.IsBasicMode())
					{
						this.SwitchToBasicOpenMode();
					}
				}
			}

			// The mount is created before the page advances, so the finish page can back up its
			// configuration file. When no mount was created, the wizard stays on its page.
			if (this.IsLastInputStep())
			{
				if (!this.CreateMount()) return;
			}

			// Next on the last tab closes the form, which runs OnFormClosing.
			if (this.wizardTabs.SelectedIndex + 1 == this.wizardTabs.TabCount)
			{
				Close();
			}
			else
			{
				this.wizardTabs.SelectedIndex = this.wizardTabs.SelectedIndex + 1;
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
		finally
		{
			this.backButton.Enabled = true;

			this.nextButton.Enabled = true;

			this.closeButton.Enabled = true;
		}
	}

	/// <summary>
	/// Stepping back to the welcome page asks for confirmation first. In open mode a confirmed step
	/// hides this form, shows a fresh wizard with a welcome page in basic create mode as a modal
	/// dialog, and closes this one once that dialog returns.
	/// </summary>
	private void OnBackClick(object sender, System.EventArgs e)
	{
		try
		{
			if (this.HasWelcomePage() && this.wizardTabs.SelectedIndex == 1)
			{
				DialogResult answer = MessageBox.Show(LocalizedResources.GetText155(), LocalizedResources.GetText156(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if (answer == DialogResult.No) return;

				if (this.IsOpenMode())
				{
					this.Hide();

					MainForm2 form = new MainForm2();

					form.StartPosition = FormStartPosition.CenterScreen;

					form.ShowIcon = true;

					form.ShowInTaskbar = true;

					form.ReopenAsFirstPage();

					form.SwitchToBasicMode();

					form.ShowDialog();

					Close();
				}
			}

			if (this.wizardTabs.SelectedIndex > 0)
			{
				this.wizardTabs.SelectedIndex = this.wizardTabs.SelectedIndex - 1;
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// On the finish page with the open box checked, create mode starts Explorer at the new drive
	/// letter and open mode mounts the volume. Both read newMount, which CreateMount has set by
	/// then.
	/// </summary>
	private void OnCloseClick(object sender, System.EventArgs e)
	{
		try
		{
			if (this.wizardTabs.SelectedTab.Equals(this.finishPage))
			{
				if (this.openAfterFinishCheckBox.Checked)
				{
					if (this.IsCreateMode())
					{
						Process.Start("explorer.exe", newMount.DriveLetter());
					}
					else
					{
						this.newMount.MountVolume(this.openAfterFinishCheckBox.Checked);
					}
				}
			}

			Close();
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Returns false only when the user declines the custom config prompt. Exceptions are passed on
	/// to OnNextClick, which shows them and stays on the page.
	/// </summary>
	private bool CreateMount()
	{
		// In edit mode the existing mount object is changed in place, so every setter below also
		// changes the entry already held in Program.MainContext.Vaults.
		this.newMount = this.IsEditMode() ? this.editedMount : new CryptoMount(resultPathLabel.Text, (string)this.driveComboBox.SelectedItem);

		// In edit mode the new drive letter is written straight onto the existing mount.
		if (this.IsEditMode())
		{
			this.editedMount.DriveLetter((string)this.driveComboBox.SelectedItem);
		}

		// Only advanced and edit flows copy these options; basic flows leave the values a new
		// CryptoMount starts with.
		if (this.IsAdvancedMode() || this.IsEditMode())
		{
			this.newMount.VolumeName(this.volumeNameTextBox.Text);

			this.newMount.rememberSettings = this.rememberSettingsCheckBox.Checked;

			this.newMount.EncryptNames(this.encryptNamesCheckBox.Checked);

			this.newMount.ForceNetworkMode(this.forceNetworkCheckBox.Checked);

			this.newMount.ForceFixedMode(this.forceFixedCheckBox.Checked);

			this.newMount.ForceRemovableMode(this.forceRemovableCheckBox.Checked);

			this.newMount.UseSystemMount(this.useSystemMountCheckBox.Checked);

			// Declining returns false, so OnNextClick neither advances nor goes on to register or
			// save the volume.
			if (this.customConfigCheckBox.Checked)
			{
				DialogResult answer = MessageBox.Show(LocalizedResources.GetText153(), LocalizedResources.GetText45(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if (answer == DialogResult.Yes)
				{
					this.newMount.ConfigFile(this.configFileTextBox.Text);
				}
				else
				{
					return false;
				}
			}
		}

		// The condition is equal to IsCreateMode. Only create flows make the folder, the settings
		// and the cryptor; open and edit flows reuse what is already on disk.
		if (!this.IsOpenMode() && this.IsCreateMode())
		{
			AlphaFS.Directory.CreateDirectory(resultPathLabel.Text);

			// The password is stored on the mount before the cryptor is built, because WrapKey
			// below reads it back through Password().
			this.newMount.Password(passwordSetter.NewPassword);

			this.newMount.keepPassword = this.keepPasswordCheckBox.Checked;

			this.newMount.Volume(new CryptorSettings());

			// Advanced mode takes key size, chunk size and default mode from the controls, which
			// ValidateSettings has already checked. Basic mode keeps the CryptorSettings defaults.
			if (this.IsAdvancedMode())
			{
				this.newMount.Volume().KeySizeBits = int.Parse(this.keySizeComboBox.SelectedValue.ToString());

				this.newMount.Volume().ChunkSize = int.Parse(this.chunkSizeTextBox.Text);

				this.newMount.Volume().SetDefaultMode(this.defaultModeCheckBox.Checked);
			}
			else
			{
				this.newMount.Volume().SetDefaultMode(Program.MainContext.IsRegistered());
			}

			// The cryptor is built from the volume's key size, chunk size and iterations together
			// with the name encryption flag, so those must be set before this line.
			this.newMount.ActiveCryptor = new CryptoHelper(this.newMount.Volume().KeySizeBits, this.newMount.Volume().ChunkSize, this.newMount.Volume().Iterations, this.newMount.CanEncryptNames());

			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Order matters here. The key length and wrapped key come from the new cryptor,
				// the salt is taken from its key, and only then is the configuration saved to
				// ConfigFile().
				this.newMount.Volume().KeyLengthBytes = this.newMount.ActiveCryptor.GetKeyLength();

				this.newMount.Volume().WrappedKey = this.newMount.ActiveCryptor.WrapKey(this.newMount.Password());

				this.newMount.Volume().SetSalt(this.newMount.ActiveCryptor.Key);

				this.newMount.Volume().Save(this.newMount.ConfigFile());

				// Writes a text file into the new folder and copies two files from the program's
				// Mobile\Boxcryptor directory through CallbackFileSystem2. In default mode each
				// stored name is the cryptor's EncryptName of the file name; otherwise the plain
				// name is used. Failures here are only logged, and the vault still counts as
				// created.
				try
				{
					AlphaFS.File.WriteAllText(this.newMount.LocalPath() + Path.DirectorySeparatorChar + "BoxCryptor.bch", LocalizedResources.GetText229());

					CallbackFileSystem2 fileSystem = new CallbackFileSystem2(this.newMount);

					String programDirectory = AppHelper.GetDirectory(Application.ExecutablePath);

					String fileName = "BoxCryptor_en-US.exe";

					String storedName = this.newMount.Volume().IsDefaultMode() ? this.newMount.ActiveCryptor.EncryptName(fileName) : fileName;

					byte[] contents = AlphaFS.File.ReadAllBytes(programDirectory + Path.DirectorySeparatorChar + "Mobile" + Path.DirectorySeparatorChar + "Boxcryptor" + Path.DirectorySeparatorChar + fileName);

					using (FileStream fs = AlphaFS.File.Open(this.newMount.LocalPath() + Path.DirectorySeparatorChar + storedName, AlphaFS.FileMode.Create, AlphaFS.FileAccess.Write))
					{
						fileSystem.WriteFile(fs, contents, 0);
					}

					fileName = "BoxCryptor.src";

					storedName = this.newMount.Volume().IsDefaultMode() ? this.newMount.ActiveCryptor.EncryptName(fileName) : fileName;

					contents = AlphaFS.File.ReadAllBytes(programDirectory + Path.DirectorySeparatorChar + "Mobile" + Path.DirectorySeparatorChar + "Boxcryptor" + Path.DirectorySeparatorChar + "BoxCryptor.src");

					using (FileStream fs = AlphaFS.File.Open(this.newMount.LocalPath() + Path.DirectorySeparatorChar + storedName, AlphaFS.FileMode.Create, AlphaFS.FileAccess.Write))
					{
						fileSystem.WriteFile(fs, contents, 0);
					}
				}
				catch (System.Exception ex)
				{
					AppHelper.LogError(ex.ToString());
				}
			}
			catch (System.Exception ex)
			{
				// Best-effort cleanup of the config file and the new folder; errors during cleanup
				// are ignored so that the original exception is the one logged and rethrown.
				try
				{
					if (AlphaFS.File.Exists(this.newMount.ConfigFile()))
					{
						AlphaFS.File.Delete(this.newMount.ConfigFile());
					}

					if (AlphaFS.Directory.Exists(this.resultPathLabel.Text))
					{
						AlphaFS.Directory.Delete(this.resultPathLabel.Text);
					}
				}
				catch
				{

				}

				AppHelper.LogError(ex.ToString());

				throw ex;
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		// With the advanced registry flag several vaults are kept. An edited mount that was
		// mounted is unmounted and mounted again so that its new settings take effect. A new mount
		// is mounted only when it remembers its settings and either there is no welcome page or
		// the flow is create, and it is then added to the list.
		if (VolumeRegistry.GetAdvancedMode())
		{
			if (this.IsEditMode())
			{
				bool wasMounted = this.newMount.IsMounted;

				if (this.newMount.IsMounted)
				{
					this.newMount.Unmount();
				}

				if (wasMounted)
				{
					this.newMount.MountHidden();
				}
			}
			else
			{
				if (this.newMount.rememberSettings)
				{
					if (!this.HasWelcomePage() || this.IsCreateMode())
					{
						this.newMount.MountHidden();
					}
				}

				Program.MainContext.Vaults.Add(this.newMount);
			}
		}
		else
		{
			// Basic mode keeps a single current vault: the previous one is unmounted and replaced
			// by the new mount.
			if (Program.MainContext.CurrentVault().IsMounted)
			{
				Program.MainContext.CurrentVault().Unmount();
			}

			if (!this.HasWelcomePage() || this.IsCreateMode())
			{
				this.newMount.MountHidden();
			}

			Program.MainContext.CurrentVault(this.newMount);
		}

		// The password is cleared only after the mount calls above, so those calls can still read
		// it.
		if (!this.newMount.keepPassword)
		{
			this.newMount.Password(null);
		}

		// Saves the vault list and rebuilds the menu, so the new or edited mount shows up there.
		VolumeRegistry.SaveVolumes(Program.MainContext.Vaults);

		Program.MainContext.RebuildMenu();

		// The notification balloon, shown for 500, appears only when the wizard started with a
		// welcome page.
		if (HasWelcomePage())
		{
			Program.MainContext.ShowBalloon(500, LocalizedResources.GetText17(), LocalizedResources.GetText16(), System.Windows.Forms.ToolTipIcon.Info);
		}

		return true;
	}

	/// <summary>
	/// Opens at the folder already typed, and picks the dialog description according to create or
	/// open mode.
	/// </summary>
	private void OnBrowseClick(object sender, System.EventArgs e)
	{
		try
		{
			if (!String.IsNullOrEmpty(this.folderTextBox.Text))
			{
				folderBrowserDialog.SelectedPath = this.folderTextBox.Text;
			}

			folderBrowserDialog.Description = this.IsCreateMode() ? LocalizedResources.GetText99() : LocalizedResources.GetText98();

			if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.folderTextBox.Text = folderBrowserDialog.SelectedPath;
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	private void OnFolderTextChanged(object sender, System.EventArgs e)
	{
		try
		{
			this.UpdateResultPath();
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	private void OnFolderNameTextChanged(object sender, System.EventArgs e)
	{
		try
		{
			this.UpdateResultPath();
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// The result path label holds the path that ValidateLocation and CreateMount use. Open mode
	/// takes the folder as typed. Create mode combines the full parent path with the name plus a
	/// separator, and falls back to placeholder texts while either is empty or the parent path
	/// cannot be resolved. Edit mode combines them without the separator. Validation then runs live
	/// and shows or hides the error panel.
	/// </summary>
	private void UpdateResultPath()
	{
		if (this.IsOpenMode())
		{
			this.resultPathLabel.Text = this.folderTextBox.Text;
		}
		else if (this.IsCreateMode())
		{
			String parentPath = LocalizedResources.GetText180();

			try
			{
				if (!String.IsNullOrEmpty(this.folderTextBox.Text))
				{
					parentPath = AlphaFS.Path.GetFullPath(this.folderTextBox.Text);
				}
			}
			catch (System.Exception)
			{

			}

			String folderName = LocalizedResources.GetText181();

			if (!String.IsNullOrEmpty(this.folderNameTextBox.Text))
			{
				folderName = this.folderNameTextBox.Text + Path.DirectorySeparatorChar;
			}

			this.resultPathLabel.Text = AppHelper.CombinePath(parentPath, folderName);
		}
		else if (this.IsEditMode())
		{
			String parentPath = AlphaFS.Path.GetFullPath(this.folderTextBox.Text);

			String folderName = this.folderNameTextBox.Text;

			this.resultPathLabel.Text = AppHelper.CombinePath(parentPath, folderName);
		}

		try
		{
			this.ValidateLocation();

			this.errorTablePanel.Visible = false;
		}
		catch (System.Exception ex)
		{
			this.errorLabel.Text = ex.Message;

			this.errorTablePanel.Visible = true;
		}
	}

	/// <summary>
	/// Throws an exception carrying a localized message for the first rule that fails: a folder is
	/// given, the folder exists, and in create mode a name is given, the target is new, the path is
	/// not reserved, and the path is not nested in another volume.
	/// </summary>
	private void ValidateLocation()
	{
		if (String.IsNullOrEmpty(this.folderTextBox.Text))
		{
			throw new System.Exception(LocalizedResources.GetText89());
		}

		if (!AlphaFS.Directory.Exists(this.folderTextBox.Text))
		{
			throw new System.Exception(LocalizedResources.GetText134());
		}

		if (this.IsCreateMode())
		{
			if (String.IsNullOrEmpty(this.folderNameTextBox.Text))
			{
				throw new System.Exception(LocalizedResources.GetText88());
			}

			if (AlphaFS.Directory.Exists(this.resultPathLabel.Text) || AlphaFS.File.Exists(this.resultPathLabel.Text))
			{
				throw new System.Exception(LocalizedResources.GetText79());
			}

			if ((AppHelper.IsReservedPath(this.resultPathLabel.Text)))
			{
				throw new System.Exception(LocalizedResources.GetText53());
			}

			if ((AppHelper.IsNestedVolumePath(this.resultPathLabel.Text)))
			{
				throw new System.Exception(LocalizedResources.GetText54());
			}
		}

		// An open-mode folder without config files passes only in advanced registry mode, and only
		// until the last input step. On that step it also needs a custom config file that exists.
		// Example: advanced mode on the location page passes, so the user can reach the settings
		// page and pick a config file.
		if ((this.IsOpenMode()) && !CryptorSettings.HasConfigFiles(this.resultPathLabel.Text))
		{
			if (!VolumeRegistry.GetAdvancedMode() || (this.IsLastInputStep() && (!this.customConfigCheckBox.Checked || !AlphaFS.File.Exists(this.configFileTextBox.Text))))
			{
				throw new System.Exception(LocalizedResources.GetText87());
			}
		}

		// Advanced create and open reject a path already registered, using exact string equality
		// with each vault's LocalPath.
		if (this.IsAdvancedMode())
		{
			foreach (CryptoMount mount in Program.MainContext.Vaults)
			{
				if (mount.LocalPath().Equals(this.resultPathLabel.Text))
				{
					throw new System.Exception(LocalizedResources.GetText78());
				}
			}
		}

	}

	/// <summary>
	/// Reports whether the password opens the edited mount by trying to build a CryptoHelper from
	/// its wrapped key, salt and settings. Any exception counts as a wrong password, and an empty
	/// password returns false without trying.
	/// </summary>
	public bool CheckPassword(string password)
	{
		if (String.IsNullOrEmpty(password))
		{
			return false;
		}
		try
		{
			new CryptoHelper(password, this.editedMount.Volume().WrappedKey, this.editedMount.Volume().KeySizeBits, this.editedMount.Volume().ChunkSize, this.editedMount.Volume().GetSaltBytes(), this.editedMount.Volume().Iterations, true);

			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}

	private void ValidateDrive()
	{
	}

	/// <summary>
	/// Only create flows ask for a password; the PasswordSetter decides validity and supplies the
	/// message.
	/// </summary>
	private void ValidatePassword()
	{
		if ((!this.IsOpenMode()) && (!this.IsEditMode()) && (!this.passwordSetter.Validated))
		{
			throw new System.Exception(this.passwordSetter.Error);
		}
	}

	/// <summary>
	/// Advanced only. Example: 4096 % 16 is 0 and passes, while 1000 % 16 is 8 and is rejected.
	/// Text that is not a number makes int.Parse throw, and its message is shown. A custom config
	/// file is loaded in open mode, and in create mode the file is created at that path during
	/// validation.
	/// </summary>
	private void ValidateSettings()
	{
		if (this.IsAdvancedMode())
		{
			if (this.volumeNameTextBox.Text.Length > 32)
			{
				throw new System.Exception(LocalizedResources.GetText80());
			}

			if (int.Parse(this.chunkSizeTextBox.Text) % 16 > 0)
			{
				throw new System.Exception(LocalizedResources.GetText57());
			}

			if (this.customConfigCheckBox.Checked)
			{
				if (String.IsNullOrEmpty(this.configFileTextBox.Text))
				{
					throw new System.Exception(LocalizedResources.GetText84());
				}

				if (this.IsOpenMode())
				{
					CryptorSettings.Load(this.configFileTextBox.Text);
				}
				else if (this.IsCreateMode())
				{
					AlphaFS.File.Create(this.configFileTextBox.Text).Close();
				}
			}
		}
	}

	/// <summary>
	/// Each visit to the settings page refills the volume name: create mode copies the folder name,
	/// and open mode uses the last folder of the path with any trailing separator removed. Example:
	/// for "D:\" DirectoryInfo.Name is "D:\", which becomes "D:".
	/// </summary>
	private void OnTabChanged(object sender, System.EventArgs e)
	{
		try
		{
			// Under Mono, clearing the pages (ReopenAsFirstPage) also raises this event.
			if (this.wizardTabs.TabCount == 0)
			{
				return;
			}

			this.UpdateNavigationButtons();

			if (this.wizardTabs.SelectedTab.Equals(this.locationPage))
			{
				this.folderTextBox.Focus();

				this.UpdateResultPath();
			}

			if (this.wizardTabs.SelectedTab.Equals(this.drivePage))
			{
				this.driveComboBox.Focus();
			}

			if (this.wizardTabs.SelectedTab.Equals(this.settingsPage))
			{
				if (!this.IsEditMode())
				{
					if (this.IsCreateMode())
					{
						volumeNameTextBox.Text = this.folderNameTextBox.Text;
					}
					else
					{
						string name = new DirectoryInfo(this.folderTextBox.Text).Name;

						if (name.EndsWith(Path.DirectorySeparatorChar.ToString()))
						{
							name = name.Remove(name.Length - 1);
						}

						if (name.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
						{
							name = name.Remove(name.Length - 1);
						}

						volumeNameTextBox.Text = name;
					}

					// A non-zero drive kind grays out and unchecks the force network option;
					// OnForceFixedChanged can bring it back.
					if (AppHelper.GetDriveKind(folderTextBox.Text) != 0)
					{
						this.DisableOption(forceNetworkCheckBox);

						toolTip.SetToolTip(forceNetworkCheckBox, LocalizedResources.GetText203());
					}
				}

				volumeNameTextBox.Focus();
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// The config file box and its browse button are visible only while the custom config box is
	/// checked.
	/// </summary>
	private void OnCustomConfigChanged(object sender, System.EventArgs e)
	{
		try
		{
			configFileTextBox.Visible = customConfigCheckBox.Checked;

			configFileBrowseButton.Visible = customConfigCheckBox.Checked;
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Requiring an existing file only in open mode lets create mode name a file that does not
	/// exist yet.
	/// </summary>
	private void OnConfigBrowseClick(object sender, System.EventArgs e)
	{
		try
		{
			this.configOpenFileDialog.CheckFileExists = this.IsOpenMode();

			if (this.configOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.configFileTextBox.Text = this.configOpenFileDialog.FileName;
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Offers the volume name with the ".bch" extension as the default backup file name.
	/// </summary>
	private void OnBackupClick(object sender, System.EventArgs e)
	{
		try
		{
			this.SaveBackup(String.Empty, this.volumeNameTextBox.Text + ".bch");
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Calls itself to ask again. If the user declines an overwrite, the dialog reopens at the
	/// chosen file. If the user cancels and answers No to the prompt, it reopens; Yes gives up. On
	/// any error it shows the message and retries with the same arguments. Success copies the
	/// config file, overwriting any existing one, and disables the backup button.
	/// </summary>
	private void SaveBackup(string directory, string fileName)
	{
		try
		{
			this.backupSaveFileDialog.CheckFileExists = false;

			this.backupSaveFileDialog.InitialDirectory = directory;

			this.backupSaveFileDialog.FileName = fileName;

			this.backupSaveFileDialog.Filter = "BoxCryptor (*.bch)|*.bch";

			if (this.backupSaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				String backupPath = this.backupSaveFileDialog.FileName;

				if (AlphaFS.File.Exists(backupPath))
				{
					DialogResult answer = MessageBox.Show(LocalizedResources.GetText170(), LocalizedResources.GetText171(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

					if (answer == DialogResult.No)
					{
						this.SaveBackup(Path.GetDirectoryName(backupPath), Path.GetFileName(backupPath));

						return;
					}
				}

				AlphaFS.File.Copy(this.newMount.ConfigFile(), backupPath, true);

				MessageBox.Show(LocalizedResources.GetText120(), LocalizedResources.GetText121());

				this.backupButton.Enabled = false;
			}
			else
			{
				String chosenPath = this.backupSaveFileDialog.FileName;

				DialogResult answer = MessageBox.Show(LocalizedResources.GetText227(), LocalizedResources.GetText45(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if (answer == DialogResult.No)
				{
					this.SaveBackup(Path.GetDirectoryName(chosenPath), Path.GetFileName(chosenPath));

					return;
				}
			}
		}
		catch (System.Exception ex)
		{
			MessageBox.Show(ex.Message);

			this.SaveBackup(directory, fileName);
		}
	}

	private void OnFormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
	{
		try
		{
			MainForm2.IsWindowOpen = false;
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Runs on every close, including Close from Next, Back and Close. With no vaults registered
	/// the user must confirm, and No keeps the form open.
	/// </summary>
	private void OnFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
	{
		if (Program.MainContext.Vaults.Count == 0)
		{
			System.Windows.Forms.DialogResult answer = MessageBox.Show(LocalizedResources.GetText174(), LocalizedResources.GetText45(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if (answer == System.Windows.Forms.DialogResult.No)
			{
				e.Cancel = true;
			}
		}
	}

	/// <summary>
	/// Only grays the text and unchecks a checkbox; the control stays enabled. EnableOption
	/// restores black text but does not check the box again.
	/// </summary>
	private void DisableOption(System.Windows.Forms.Control control)
	{
		control.ForeColor = System.Drawing.Color.Gray;

		if (control is System.Windows.Forms.CheckBox)
		{
			((System.Windows.Forms.CheckBox)(control)).Checked = false;
		}
	}

	private void EnableOption(System.Windows.Forms.Control control)
	{
		control.ForeColor = System.Drawing.Color.Black;
	}

	/// <summary>
	/// The check state toggles before Click is raised, so setting Checked to false here undoes the
	/// user's click.
	/// </summary>
	private void OnDefaultModeClick(object sender, System.EventArgs e)
	{
		try
		{
			// Default mode requires IsRegistered(). Without it the click is undone and a
			// message is shown.
			if (!Program.MainContext.IsRegistered())
			{
				this.defaultModeCheckBox.Checked = false;

				AppHelper.ShowMessage(LocalizedResources.GetText190());
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// On a folder whose drive kind is not 0, the force network option follows force fixed: it
	/// looks enabled while force fixed is checked, and otherwise it is grayed and unchecked with
	/// the matching tooltip.
	/// </summary>
	private void OnForceFixedChanged(object sender, System.EventArgs e)
	{
		try
		{
			if (AppHelper.GetDriveKind(this.folderTextBox.Text) != 0)
			{
				if (this.forceFixedCheckBox.Checked)
				{
					this.EnableOption(this.forceNetworkCheckBox);

					this.toolTip.SetToolTip(this.forceNetworkCheckBox, LocalizedResources.GetText204());
				}
				else
				{
					this.DisableOption(this.forceNetworkCheckBox);

					this.toolTip.SetToolTip(this.forceNetworkCheckBox, LocalizedResources.GetText203());
				}
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Any non-null Tag forces the box back to unchecked. The resulting second change event finds
	/// it already unchecked and changes nothing.
	/// </summary>
	private void OnForceNetworkChanged(object sender, System.EventArgs e)
	{
		try
		{
			if (this.forceNetworkCheckBox.Tag != null)
			{
				this.forceNetworkCheckBox.Checked = false;
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Opens the localized address through the shell's default handler.
	/// </summary>
	private void OnSettingsLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(LocalizedResources.GetText217());
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	private void OnHelpLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			Process.Start(LocalizedResources.GetText220());
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	private void OnDefaultModeMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
	{
	}

	/// <summary>
	/// CheckedChanged fires both when a radio button is checked and when it is unchecked, so only
	/// the newly checked provider runs SelectProvider.
	/// </summary>
	private void OnSugarSyncChanged(object sender, System.EventArgs e)
	{
		try
		{
			if (sugarSyncRadioButton.Checked)
			{
				this.SelectProvider(new SugarSync());
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	private void OnBoxChanged(object sender, System.EventArgs e)
	{
		try
		{
			if (boxRadioButton.Checked)
			{
				this.SelectProvider(new Box());
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	private void OnDropboxChanged(object sender, System.EventArgs e)
	{
		try
		{
			if (this.dropboxRadioButton.Checked)
			{
				this.SelectProvider(new Dropbox());
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	private void OnGoogleDriveChanged(object sender, System.EventArgs e)
	{
		try
		{
			if (this.googleDriveRadioButton.Checked)
			{
				this.SelectProvider(new GoogleDrive());
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	private void OnSkyDriveChanged(object sender, System.EventArgs e)
	{
		try
		{
			if (this.skyDriveRadioButton.Checked)
			{
				this.SelectProvider(new SkyDrive());
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Clears the folder and stops if the provider cannot detect one. In open mode it lists the
	/// provider's vault folders sorted by full path and selects the first, which fills the folder
	/// box through OnFolderListSelectionChanged; an empty list makes Items[0] throw, and the inner
	/// catch ignores that. In create mode the provider folder becomes the parent folder. The cursor
	/// is restored in every case.
	/// </summary>
	private void SelectProvider(ICloudStorageProvider provider)
	{
		System.Windows.Forms.Cursor previousCursor = this.Cursor;

		this.Cursor = Cursors.WaitCursor;

		try
		{
			{
				folderTextBox.Clear();

				if (!provider.IsFolderDetectable)
				{
					return;
				}

				try
				{
					string folder = provider.GetFolder();

					if (!String.IsNullOrEmpty(folder))
					{
						if (this.IsOpenMode())
						{
							if (!provider.ContainsVaultFolder)
							{
								errorLabel.Text = LocalizedResources.GetText228();
							}

							folderPanel.Visible = false;

							folderListView.Items.Clear();

							folderListView.Visible = true;

							foreach (FileInfo keyFile in provider.VaultFolders.OrderBy(f => f.FullName))
							{
								ListViewItem item = new ListViewItem(keyFile.DirectoryName, 0);

								folderListView.Items.Add(item);
							}

							folderListView.Focus();

							folderListView.Items[0].Selected = true;

							folderListView.Items[0].Focused = true;
						}

						if (this.IsCreateMode())
						{
							folderPanel.Visible = false;

							folderTextBox.Text = provider.GetFolder();

							this.UpdateResultPath();
						}
					}
				}
				catch (System.Exception)
				{

				}
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
		finally
		{
			this.Cursor = previousCursor;
		}
	}

	/// <summary>
	/// The custom folder choice shows the manual folder controls and hides the vault list; leaving
	/// it hides the text box and browse button.
	/// </summary>
	private void OnCustomFolderChanged(object sender, System.EventArgs e)
	{
		try
		{
			if (customFolderRadioButton.Checked)
			{
				this.folderTextBox.Visible = true;

				this.browseButton.Visible = true;

				this.folderPanel.Visible = true;

				this.folderListView.Visible = false;

				this.UpdateResultPath();
			}
			else
			{
				this.folderTextBox.Visible = false;

				this.browseButton.Visible = false;
			}
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Selection changes with nothing selected are ignored; otherwise the selected folder becomes
	/// the folder text and the result path is recomputed.
	/// </summary>
	private void OnFolderListSelectionChanged(object sender, System.EventArgs e)
	{
		try
		{
			if (this.folderListView.SelectedItems.Count == 0)
			{
				return;
			}

			this.folderTextBox.Text = this.folderListView.SelectedItems[0].Text;

			this.UpdateResultPath();
		}
		catch (System.Exception ex)
		{
			AppHelper.LogError(ex.ToString());

			System.Windows.Forms.MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// In create mode, choosing any provider shows the folder name and result path panels; nothing
	/// here hides them again.
	/// </summary>
	private void OnNoProviderChanged(object sender, System.EventArgs e)
	{
		if (this.IsCreateMode() && !this.noProviderRadioButton.Checked)
		{
			this.resultPathPanel.Visible = true;

			this.folderNamePanel.Visible = true;
		}
	}

	/// <summary>
	/// Force network can be used only while the system mount option is checked, and any change to
	/// that option clears force network.
	/// </summary>
	private void OnUseSystemMountChanged(object sender, System.EventArgs e)
	{
		System.Windows.Forms.CheckBox checkBox = sender as System.Windows.Forms.CheckBox;

		if (checkBox != null)
		{
			this.forceNetworkCheckBox.Enabled = checkBox.Checked;

			if (this.forceNetworkCheckBox.Checked)
			{
				this.forceNetworkCheckBox.Checked = false;
			}
		}
	}

	/// <summary>
	/// Disposing the components container also disposes the tooltip created in it.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates every control, applies layout and text from the form's resources under short keys,
	/// and wires the event handlers. Pages are added in the order welcome, location, drive,
	/// password, settings, finish, and the page removals and index arithmetic elsewhere rely on
	/// that order. Remember settings, encrypt names, keep password, open after finish, create and
	/// no provider start checked.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();

		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm2));

		this.buttonBorderPanel = new Panel();

		this.buttonPanel = new Panel();

		this.backButton = new Button();

		this.nextButton = new Button();

		this.closeButton = new Button();

		this.folderBrowserDialog = new FolderBrowserDialog();

		this.configOpenFileDialog = new OpenFileDialog();

		this.backupSaveFileDialog = new SaveFileDialog();

		this.toolTip = new ToolTip(this.components);

		this.rememberSettingsCheckBox = new CheckBox();

		this.forceRemovableCheckBox = new CheckBox();

		this.encryptNamesCheckBox = new CheckBox();

		this.defaultModeCheckBox = new CheckBox();

		this.useSystemMountCheckBox = new CheckBox();

		this.forceNetworkCheckBox = new CheckBox();

		this.forceFixedCheckBox = new CheckBox();

		this.wizardTabs = new SilentTabControl();

		this.welcomePage = new TabPage();

		this.welcomeFlowPanel = new FlowLayoutPanel();

		this.welcomeTitleLabel = new Label();

		this.welcomeDescriptionLabel = new Label();

		this.createRadioButton = new RadioButton();

		this.openRadioButton = new RadioButton();

		this.locationPage = new TabPage();

		this.locationFlowPanel = new FlowLayoutPanel();

		this.locationTitleLabel = new Label();

		this.locationDescriptionLabel = new Label();

		this.locationHintLabel = new Label();

		this.providerTablePanel = new TableLayoutPanel();

		this.skyDriveRadioButton = new RadioButton();

		this.googleDriveRadioButton = new RadioButton();

		this.dropboxRadioButton = new RadioButton();

		this.noProviderRadioButton = new RadioButton();

		this.sugarSyncRadioButton = new RadioButton();

		this.boxRadioButton = new RadioButton();

		this.customFolderRadioButton = new RadioButton();

		this.folderPanel = new Panel();

		this.folderTextBox = new TextBox();

		this.browseButton = new Button();

		this.folderListView = new ListView();

		this.folderColumnHeader = new ColumnHeader();

		this.folderNamePanel = new FlowLayoutPanel();

		this.folderNameCaptionLabel = new Label();

		this.folderNameTextBox = new TextBox();

		this.resultPathPanel = new FlowLayoutPanel();

		this.resultPathCaptionLabel = new Label();

		this.resultPathLabel = new Label();

		this.errorTablePanel = new TableLayoutPanel();

		this.errorPictureBox = new PictureBox();

		this.errorLabel = new Label();

		this.drivePage = new TabPage();

		this.driveFlowPanel = new FlowLayoutPanel();

		this.driveTitleLabel = new Label();

		this.driveDescriptionLabel = new Label();

		this.driveNoteLabel = new Label();

		this.driveSelectionPanel = new FlowLayoutPanel();

		this.driveCaptionLabel = new Label();

		this.driveComboBox = new ComboBox();

		this.passwordPage = new TabPage();

		this.passwordFlowPanel = new FlowLayoutPanel();

		this.passwordTitleLabel = new Label();

		this.passwordDescriptionLabel = new Label();

		this.passwordHintLabel = new Label();

		this.passwordNoteLabel = new Label();

		this.passwordSetter = new RenteVia.Controls.PasswordSetter();

		this.keepPasswordCheckBox = new CheckBox();

		this.settingsPage = new TabPage();

		this.settingsFlowPanel = new FlowLayoutPanel();

		this.settingsTitleLabel = new Label();

		this.settingsDescriptionLabel = new Label();

		this.volumeNamePanel = new Panel();

		this.volumeNameCaptionLabel = new Label();

		this.volumeNameTextBox = new TextBox();

		this.keySizePanel = new Panel();

		this.keySizeCaptionLabel = new Label();

		this.keySizeComboBox = new ComboBox();

		this.chunkSizePanel = new Panel();

		this.chunkSizeCaptionLabel = new Label();

		this.chunkSizeTextBox = new TextBox();

		this.chunkSizeUnitLabel = new Label();

		this.optionsTablePanel = new TableLayoutPanel();

		this.configFilePanel = new Panel();

		this.configFileTextBox = new TextBox();

		this.configFileBrowseButton = new Button();

		this.customConfigCheckBox = new CheckBox();

		this.settingsLinkLabel = new LinkLabel();

		this.finishPage = new TabPage();

		this.finishFlowPanel = new FlowLayoutPanel();

		this.finishTitleLabel = new Label();

		this.finishTablePanel = new TableLayoutPanel();

		this.finishPictureBox = new PictureBox();

		this.finishDescriptionLabel = new Label();

		this.finishNoteLabel = new Label();

		this.backupPanel = new Panel();

		this.backupButton = new Button();

		this.helpLinkLabel = new LinkLabel();

		this.openAfterFinishCheckBox = new CheckBox();

		this.buttonBorderPanel.SuspendLayout();

		this.buttonPanel.SuspendLayout();

		this.wizardTabs.SuspendLayout();

		this.welcomePage.SuspendLayout();

		this.welcomeFlowPanel.SuspendLayout();

		this.locationPage.SuspendLayout();

		this.locationFlowPanel.SuspendLayout();

		this.providerTablePanel.SuspendLayout();

		this.folderPanel.SuspendLayout();

		this.folderNamePanel.SuspendLayout();

		this.resultPathPanel.SuspendLayout();

		this.errorTablePanel.SuspendLayout();

		((System.ComponentModel.ISupportInitialize)(this.errorPictureBox)).BeginInit();

		this.drivePage.SuspendLayout();

		this.driveFlowPanel.SuspendLayout();

		this.driveSelectionPanel.SuspendLayout();

		this.passwordPage.SuspendLayout();

		this.passwordFlowPanel.SuspendLayout();

		this.settingsPage.SuspendLayout();

		this.settingsFlowPanel.SuspendLayout();

		this.volumeNamePanel.SuspendLayout();

		this.keySizePanel.SuspendLayout();

		this.chunkSizePanel.SuspendLayout();

		this.optionsTablePanel.SuspendLayout();

		this.configFilePanel.SuspendLayout();

		this.finishPage.SuspendLayout();

		this.finishFlowPanel.SuspendLayout();

		this.finishTablePanel.SuspendLayout();

		((System.ComponentModel.ISupportInitialize)(this.finishPictureBox)).BeginInit();

		this.backupPanel.SuspendLayout();

		this.SuspendLayout();

		//@ 
		//@ buttonBorderPanel
		//@ 

		this.buttonBorderPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;

		this.buttonBorderPanel.Controls.Add(this.buttonPanel);

		resources.ApplyResources(this.buttonBorderPanel, "hz");

		this.buttonBorderPanel.Name = "hz";

		//@ 
		//@ buttonPanel
		//@ 

		this.buttonPanel.BackColor = System.Drawing.SystemColors.Control;

		this.buttonPanel.Controls.Add(this.backButton);

		this.buttonPanel.Controls.Add(this.nextButton);

		this.buttonPanel.Controls.Add(this.closeButton);

		resources.ApplyResources(this.buttonPanel, "ho");

		this.buttonPanel.Name = "ho";

		//@ 
		//@ backButton
		//@ 

		resources.ApplyResources(this.backButton, "ib");

		this.backButton.Name = "ib";

		this.backButton.UseVisualStyleBackColor = true;

		this.backButton.Click += new System.EventHandler(this.OnBackClick);

		//@ 
		//@ nextButton
		//@ 

		resources.ApplyResources(this.nextButton, "hx");

		this.nextButton.Name = "hx";

		this.nextButton.UseVisualStyleBackColor = true;

		this.nextButton.Click += new System.EventHandler(this.OnNextClick);

		//@ 
		//@ closeButton
		//@ 

		resources.ApplyResources(this.closeButton, "hy");

		this.closeButton.Name = "hy";

		this.closeButton.UseVisualStyleBackColor = true;

		this.closeButton.Click += new System.EventHandler(this.OnCloseClick);

		//@ 
		//@ folderBrowserDialog
		//@ 

		resources.ApplyResources(this.folderBrowserDialog, "ic");

		//@ 
		//@ toolTip
		//@ 

		this.toolTip.ShowAlways = true;

		//@ 
		//@ rememberSettingsCheckBox
		//@ 

		resources.ApplyResources(this.rememberSettingsCheckBox, "ja");

		this.rememberSettingsCheckBox.Checked = true;

		this.rememberSettingsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;

		this.rememberSettingsCheckBox.Name = "ja";

		this.toolTip.SetToolTip(this.rememberSettingsCheckBox, resources.GetString("ja.ToolTip"));

		this.rememberSettingsCheckBox.UseVisualStyleBackColor = true;

		//@ 
		//@ forceRemovableCheckBox
		//@ 

		resources.ApplyResources(this.forceRemovableCheckBox, "kp");

		this.forceRemovableCheckBox.Name = "kp";

		this.toolTip.SetToolTip(this.forceRemovableCheckBox, resources.GetString("kp.ToolTip"));

		this.forceRemovableCheckBox.UseVisualStyleBackColor = true;

		//@ 
		//@ encryptNamesCheckBox
		//@ 

		resources.ApplyResources(this.encryptNamesCheckBox, "ji");

		this.encryptNamesCheckBox.Checked = true;

		this.encryptNamesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;

		this.encryptNamesCheckBox.Name = "ji";

		this.toolTip.SetToolTip(this.encryptNamesCheckBox, resources.GetString("ji.ToolTip"));

		this.encryptNamesCheckBox.UseVisualStyleBackColor = true;

		//@ 
		//@ defaultModeCheckBox
		//@ 

		resources.ApplyResources(this.defaultModeCheckBox, "jb");

		this.defaultModeCheckBox.Name = "jb";

		this.toolTip.SetToolTip(this.defaultModeCheckBox, resources.GetString("jb.ToolTip"));

		this.defaultModeCheckBox.UseVisualStyleBackColor = true;

		this.defaultModeCheckBox.Click += new System.EventHandler(this.OnDefaultModeClick);

		this.defaultModeCheckBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnDefaultModeMouseDown);

		//@ 
		//@ useSystemMountCheckBox
		//@ 

		resources.ApplyResources(this.useSystemMountCheckBox, "kq");

		this.useSystemMountCheckBox.Name = "kq";

		this.toolTip.SetToolTip(this.useSystemMountCheckBox, resources.GetString("kq.ToolTip"));

		this.useSystemMountCheckBox.UseVisualStyleBackColor = true;

		this.useSystemMountCheckBox.CheckedChanged += new System.EventHandler(this.OnUseSystemMountChanged);

		//@ 
		//@ forceNetworkCheckBox
		//@ 

		resources.ApplyResources(this.forceNetworkCheckBox, "jy");

		this.forceNetworkCheckBox.Name = "jy";

		this.toolTip.SetToolTip(this.forceNetworkCheckBox, resources.GetString("jy.ToolTip"));

		this.forceNetworkCheckBox.UseVisualStyleBackColor = true;

		this.forceNetworkCheckBox.CheckedChanged += new System.EventHandler(this.OnForceNetworkChanged);

		//@ 
		//@ forceFixedCheckBox
		//@ 

		resources.ApplyResources(this.forceFixedCheckBox, "jz");

		this.forceFixedCheckBox.Name = "jz";

		this.toolTip.SetToolTip(this.forceFixedCheckBox, resources.GetString("jz.ToolTip"));

		this.forceFixedCheckBox.UseVisualStyleBackColor = true;

		this.forceFixedCheckBox.CheckedChanged += new System.EventHandler(this.OnForceFixedChanged);

		//@ 
		//@ wizardTabs
		//@ 

		this.wizardTabs.Controls.Add(this.welcomePage);

		this.wizardTabs.Controls.Add(this.locationPage);

		this.wizardTabs.Controls.Add(this.drivePage);

		this.wizardTabs.Controls.Add(this.passwordPage);

		this.wizardTabs.Controls.Add(this.settingsPage);

		this.wizardTabs.Controls.Add(this.finishPage);

		resources.ApplyResources(this.wizardTabs, "hl");

		this.wizardTabs.Name = "hl";

		this.wizardTabs.SelectedIndex = 0;

		this.wizardTabs.IsInteractive(false);

		this.wizardTabs.TabStop = false;

		this.wizardTabs.SelectedIndexChanged += new System.EventHandler(this.OnTabChanged);

		//@ 
		//@ welcomePage
		//@ 

		this.welcomePage.BackColor = System.Drawing.Color.White;

		this.welcomePage.Controls.Add(this.welcomeFlowPanel);

		resources.ApplyResources(this.welcomePage, "jj");

		this.welcomePage.Name = "jj";

		//@ 
		//@ welcomeFlowPanel
		//@ 

		this.welcomeFlowPanel.Controls.Add(this.welcomeTitleLabel);

		this.welcomeFlowPanel.Controls.Add(this.welcomeDescriptionLabel);

		this.welcomeFlowPanel.Controls.Add(this.createRadioButton);

		this.welcomeFlowPanel.Controls.Add(this.openRadioButton);

		resources.ApplyResources(this.welcomeFlowPanel, "jk");

		this.welcomeFlowPanel.Name = "jk";

		//@ 
		//@ welcomeTitleLabel
		//@ 

		resources.ApplyResources(this.welcomeTitleLabel, "jl");

		this.welcomeTitleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);

		this.welcomeTitleLabel.Name = "jl";

		//@ 
		//@ welcomeDescriptionLabel
		//@ 

		resources.ApplyResources(this.welcomeDescriptionLabel, "jm");

		this.welcomeDescriptionLabel.Name = "jm";

		//@ 
		//@ createRadioButton
		//@ 

		resources.ApplyResources(this.createRadioButton, "jn");

		this.createRadioButton.Checked = true;

		this.createRadioButton.Name = "jn";

		this.createRadioButton.TabStop = true;

		this.createRadioButton.UseVisualStyleBackColor = true;

		//@ 
		//@ openRadioButton
		//@ 

		resources.ApplyResources(this.openRadioButton, "jo");

		this.openRadioButton.Name = "jo";

		this.openRadioButton.UseVisualStyleBackColor = true;

		//@ 
		//@ locationPage
		//@ 

		this.locationPage.BackColor = System.Drawing.Color.White;

		this.locationPage.Controls.Add(this.locationFlowPanel);

		resources.ApplyResources(this.locationPage, "hm");

		this.locationPage.Name = "hm";

		//@ 
		//@ locationFlowPanel
		//@ 

		this.locationFlowPanel.Controls.Add(this.locationTitleLabel);

		this.locationFlowPanel.Controls.Add(this.locationDescriptionLabel);

		this.locationFlowPanel.Controls.Add(this.locationHintLabel);

		this.locationFlowPanel.Controls.Add(this.providerTablePanel);

		this.locationFlowPanel.Controls.Add(this.folderPanel);

		this.locationFlowPanel.Controls.Add(this.folderListView);

		this.locationFlowPanel.Controls.Add(this.folderNamePanel);

		this.locationFlowPanel.Controls.Add(this.resultPathPanel);

		this.locationFlowPanel.Controls.Add(this.errorTablePanel);

		resources.ApplyResources(this.locationFlowPanel, "jc");

		this.locationFlowPanel.Name = "jc";

		//@ 
		//@ locationTitleLabel
		//@ 

		resources.ApplyResources(this.locationTitleLabel, "hr");

		this.locationTitleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);

		this.locationTitleLabel.Name = "hr";

		//@ 
		//@ locationDescriptionLabel
		//@ 

		resources.ApplyResources(this.locationDescriptionLabel, "hq");

		this.locationDescriptionLabel.Name = "hq";

		//@ 
		//@ locationHintLabel
		//@ 

		resources.ApplyResources(this.locationHintLabel, "hp");

		this.locationHintLabel.Name = "hp";

		//@ 
		//@ providerTablePanel
		//@ 

		resources.ApplyResources(this.providerTablePanel, "kw");

		this.providerTablePanel.Controls.Add(this.skyDriveRadioButton, 1, 1);

		this.providerTablePanel.Controls.Add(this.googleDriveRadioButton, 2, 0);

		this.providerTablePanel.Controls.Add(this.dropboxRadioButton, 1, 0);

		this.providerTablePanel.Controls.Add(this.noProviderRadioButton, 0, 0);

		this.providerTablePanel.Controls.Add(this.sugarSyncRadioButton, 2, 1);

		this.providerTablePanel.Controls.Add(this.boxRadioButton, 1, 2);

		this.providerTablePanel.Controls.Add(this.customFolderRadioButton, 2, 2);

		this.providerTablePanel.Name = "kw";

		//@ 
		//@ skyDriveRadioButton
		//@ 

		resources.ApplyResources(this.skyDriveRadioButton, "ky");

		this.skyDriveRadioButton.Image = LocalizedResources.GetImage37();

		this.skyDriveRadioButton.Name = "ky";

		this.skyDriveRadioButton.UseVisualStyleBackColor = true;

		this.skyDriveRadioButton.CheckedChanged += new System.EventHandler(this.OnSkyDriveChanged);

		//@ 
		//@ googleDriveRadioButton
		//@ 

		resources.ApplyResources(this.googleDriveRadioButton, "kz");

		this.googleDriveRadioButton.Image = LocalizedResources.GetImage20();

		this.googleDriveRadioButton.Name = "kz";

		this.googleDriveRadioButton.UseVisualStyleBackColor = true;

		this.googleDriveRadioButton.CheckedChanged += new System.EventHandler(this.OnGoogleDriveChanged);

		//@ 
		//@ dropboxRadioButton
		//@ 

		resources.ApplyResources(this.dropboxRadioButton, "la");

		this.dropboxRadioButton.Image = LocalizedResources.GetImage12();

		this.dropboxRadioButton.Name = "la";

		this.dropboxRadioButton.UseVisualStyleBackColor = true;

		this.dropboxRadioButton.CheckedChanged += new System.EventHandler(this.OnDropboxChanged);

		//@ 
		//@ noProviderRadioButton
		//@ 

		resources.ApplyResources(this.noProviderRadioButton, "le");

		this.noProviderRadioButton.Checked = true;

		this.noProviderRadioButton.Name = "le";

		this.noProviderRadioButton.TabStop = true;

		this.noProviderRadioButton.UseVisualStyleBackColor = true;

		this.noProviderRadioButton.CheckedChanged += new System.EventHandler(this.OnNoProviderChanged);

		//@ 
		//@ sugarSyncRadioButton
		//@ 

		resources.ApplyResources(this.sugarSyncRadioButton, "lf");

		this.sugarSyncRadioButton.Image = LocalizedResources.GetImage38();

		this.sugarSyncRadioButton.Name = "lf";

		this.sugarSyncRadioButton.UseVisualStyleBackColor = true;

		this.sugarSyncRadioButton.CheckedChanged += new System.EventHandler(this.OnSugarSyncChanged);

		//@ 
		//@ boxRadioButton
		//@ 

		resources.ApplyResources(this.boxRadioButton, "lg");

		this.boxRadioButton.Image = LocalizedResources.GetImage6();

		this.boxRadioButton.Name = "lg";

		this.boxRadioButton.UseVisualStyleBackColor = true;

		this.boxRadioButton.CheckedChanged += new System.EventHandler(this.OnBoxChanged);

		//@ 
		//@ customFolderRadioButton
		//@ 

		resources.ApplyResources(this.customFolderRadioButton, "kx");

		this.customFolderRadioButton.Image = LocalizedResources.GetImage24();

		this.customFolderRadioButton.Name = "kx";

		this.customFolderRadioButton.UseVisualStyleBackColor = true;

		this.customFolderRadioButton.CheckedChanged += new System.EventHandler(this.OnCustomFolderChanged);

		//@ 
		//@ folderPanel
		//@ 

		resources.ApplyResources(this.folderPanel, "jf");

		this.folderPanel.Controls.Add(this.folderTextBox);

		this.folderPanel.Controls.Add(this.browseButton);

		this.folderPanel.Name = "jf";

		//@ 
		//@ folderTextBox
		//@ 

		resources.ApplyResources(this.folderTextBox, "hw");

		this.folderTextBox.Name = "hw";

		this.folderTextBox.TextChanged += new System.EventHandler(this.OnFolderTextChanged);

		//@ 
		//@ browseButton
		//@ 

		resources.ApplyResources(this.browseButton, "hv");

		this.browseButton.Name = "hv";

		this.browseButton.UseVisualStyleBackColor = true;

		this.browseButton.Click += new System.EventHandler(this.OnBrowseClick);

		//@ 
		//@ folderListView
		//@ 

		resources.ApplyResources(this.folderListView, "lb");

		this.folderListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.folderColumnHeader });

		this.folderListView.FullRowSelect = true;

		this.folderListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;

		this.folderListView.MultiSelect = false;

		this.folderListView.Name = "lb";

		this.folderListView.UseCompatibleStateImageBehavior = false;

		this.folderListView.View = System.Windows.Forms.View.Details;

		this.folderListView.SelectedIndexChanged += new System.EventHandler(this.OnFolderListSelectionChanged);

		//@ 
		//@ folderColumnHeader
		//@ 

		resources.ApplyResources(this.folderColumnHeader, "lc");

		//@ 
		//@ folderNamePanel
		//@ 

		resources.ApplyResources(this.folderNamePanel, "jv");

		this.folderNamePanel.Controls.Add(this.folderNameCaptionLabel);

		this.folderNamePanel.Controls.Add(this.folderNameTextBox);

		this.folderNamePanel.Name = "jv";

		//@ 
		//@ folderNameCaptionLabel
		//@ 

		resources.ApplyResources(this.folderNameCaptionLabel, "hu");

		this.folderNameCaptionLabel.Name = "hu";

		//@ 
		//@ folderNameTextBox
		//@ 

		resources.ApplyResources(this.folderNameTextBox, "jw");

		this.folderNameTextBox.Name = "jw";

		this.folderNameTextBox.TextChanged += new System.EventHandler(this.OnFolderNameTextChanged);

		//@ 
		//@ resultPathPanel
		//@ 

		resources.ApplyResources(this.resultPathPanel, "ju");

		this.resultPathPanel.Controls.Add(this.resultPathCaptionLabel);

		this.resultPathPanel.Controls.Add(this.resultPathLabel);

		this.resultPathPanel.Name = "ju";

		//@ 
		//@ resultPathCaptionLabel
		//@ 

		resources.ApplyResources(this.resultPathCaptionLabel, "ht");

		this.resultPathCaptionLabel.Name = "ht";

		//@ 
		//@ resultPathLabel
		//@ 

		resources.ApplyResources(this.resultPathLabel, "hs");

		this.resultPathLabel.Name = "hs";

		//@ 
		//@ errorTablePanel
		//@ 

		resources.ApplyResources(this.errorTablePanel, "ld");

		this.errorTablePanel.Controls.Add(this.errorPictureBox, 0, 0);

		this.errorTablePanel.Controls.Add(this.errorLabel, 1, 0);

		this.errorTablePanel.Name = "ld";

		//@ 
		//@ errorPictureBox
		//@ 

		this.errorPictureBox.Image = LocalizedResources.GetImage42();

		resources.ApplyResources(this.errorPictureBox, "jh");

		this.errorPictureBox.Name = "jh";

		this.errorPictureBox.TabStop = false;

		//@ 
		//@ errorLabel
		//@ 

		resources.ApplyResources(this.errorLabel, "jg");

		this.errorLabel.ForeColor = System.Drawing.Color.FromArgb(240, 132, 0);

		this.errorLabel.Name = "jg";

		//@ 
		//@ drivePage
		//@ 

		this.drivePage.BackColor = System.Drawing.Color.White;

		this.drivePage.Controls.Add(this.driveFlowPanel);

		resources.ApplyResources(this.drivePage, "ia");

		this.drivePage.Name = "ia";

		//@ 
		//@ driveFlowPanel
		//@ 

		this.driveFlowPanel.Controls.Add(this.driveTitleLabel);

		this.driveFlowPanel.Controls.Add(this.driveDescriptionLabel);

		this.driveFlowPanel.Controls.Add(this.driveNoteLabel);

		this.driveFlowPanel.Controls.Add(this.driveSelectionPanel);

		resources.ApplyResources(this.driveFlowPanel, "je");

		this.driveFlowPanel.Name = "je";

		//@ 
		//@ driveTitleLabel
		//@ 

		resources.ApplyResources(this.driveTitleLabel, "ik");

		this.driveTitleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);

		this.driveTitleLabel.Name = "ik";

		//@ 
		//@ driveDescriptionLabel
		//@ 

		resources.ApplyResources(this.driveDescriptionLabel, "ij");

		this.driveDescriptionLabel.Name = "ij";

		//@ 
		//@ driveNoteLabel
		//@ 

		resources.ApplyResources(this.driveNoteLabel, "kj");

		this.driveNoteLabel.Name = "kj";

		//@ 
		//@ driveSelectionPanel
		//@ 

		resources.ApplyResources(this.driveSelectionPanel, "jx");

		this.driveSelectionPanel.Controls.Add(this.driveCaptionLabel);

		this.driveSelectionPanel.Controls.Add(this.driveComboBox);

		this.driveSelectionPanel.Name = "jx";

		//@ 
		//@ driveCaptionLabel
		//@ 

		resources.ApplyResources(this.driveCaptionLabel, "ii");

		this.driveCaptionLabel.Name = "ii";

		//@ 
		//@ driveComboBox
		//@ 

		resources.ApplyResources(this.driveComboBox, "ih");

		this.driveComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

		this.driveComboBox.FormattingEnabled = true;

		this.driveComboBox.Name = "ih";

		//@ 
		//@ passwordPage
		//@ 

		this.passwordPage.BackColor = System.Drawing.Color.White;

		this.passwordPage.Controls.Add(this.passwordFlowPanel);

		resources.ApplyResources(this.passwordPage, "hn");

		this.passwordPage.Name = "hn";

		//@ 
		//@ passwordFlowPanel
		//@ 

		this.passwordFlowPanel.Controls.Add(this.passwordTitleLabel);

		this.passwordFlowPanel.Controls.Add(this.passwordDescriptionLabel);

		this.passwordFlowPanel.Controls.Add(this.passwordHintLabel);

		this.passwordFlowPanel.Controls.Add(this.passwordNoteLabel);

		this.passwordFlowPanel.Controls.Add(this.passwordSetter);

		this.passwordFlowPanel.Controls.Add(this.keepPasswordCheckBox);

		resources.ApplyResources(this.passwordFlowPanel, "jd");

		this.passwordFlowPanel.Name = "jd";

		//@ 
		//@ passwordTitleLabel
		//@ 

		resources.ApplyResources(this.passwordTitleLabel, "ig");

		this.passwordTitleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);

		this.passwordTitleLabel.Name = "ig";

		//@ 
		//@ passwordDescriptionLabel
		//@ 

		resources.ApplyResources(this.passwordDescriptionLabel, "ie");

		this.passwordDescriptionLabel.Name = "ie";

		//@ 
		//@ passwordHintLabel
		//@ 

		resources.ApplyResources(this.passwordHintLabel, "ka");

		this.passwordHintLabel.Name = "ka";

		//@ 
		//@ passwordNoteLabel
		//@ 

		resources.ApplyResources(this.passwordNoteLabel, "kb");

		this.passwordNoteLabel.Name = "kb";

		//@ 
		//@ passwordSetter
		//@ 

		resources.ApplyResources(this.passwordSetter, "kv");

		this.passwordSetter.BackColor = System.Drawing.Color.Transparent;

		this.passwordSetter.Name = "kv";

		this.passwordSetter.NewPassword = string.Empty;

		this.passwordSetter.ShowPassword = false;

		//@ 
		//@ keepPasswordCheckBox
		//@ 

		resources.ApplyResources(this.keepPasswordCheckBox, "id");

		this.keepPasswordCheckBox.Checked = true;

		this.keepPasswordCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;

		this.keepPasswordCheckBox.Name = "id";

		this.keepPasswordCheckBox.UseVisualStyleBackColor = true;

		//@ 
		//@ settingsPage
		//@ 

		this.settingsPage.BackColor = System.Drawing.Color.White;

		this.settingsPage.Controls.Add(this.settingsFlowPanel);

		resources.ApplyResources(this.settingsPage, "il");

		this.settingsPage.Name = "il";

		//@ 
		//@ settingsFlowPanel
		//@ 

		this.settingsFlowPanel.Controls.Add(this.settingsTitleLabel);

		this.settingsFlowPanel.Controls.Add(this.settingsDescriptionLabel);

		this.settingsFlowPanel.Controls.Add(this.volumeNamePanel);

		this.settingsFlowPanel.Controls.Add(this.keySizePanel);

		this.settingsFlowPanel.Controls.Add(this.chunkSizePanel);

		this.settingsFlowPanel.Controls.Add(this.optionsTablePanel);

		this.settingsFlowPanel.Controls.Add(this.configFilePanel);

		this.settingsFlowPanel.Controls.Add(this.settingsLinkLabel);

		resources.ApplyResources(this.settingsFlowPanel, "im");

		this.settingsFlowPanel.Name = "im";

		//@ 
		//@ settingsTitleLabel
		//@ 

		resources.ApplyResources(this.settingsTitleLabel, "io");

		this.settingsTitleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);

		this.settingsTitleLabel.Name = "io";

		//@ 
		//@ settingsDescriptionLabel
		//@ 

		resources.ApplyResources(this.settingsDescriptionLabel, "kt");

		this.settingsDescriptionLabel.Name = "kt";

		//@ 
		//@ volumeNamePanel
		//@ 

		this.volumeNamePanel.Controls.Add(this.volumeNameCaptionLabel);

		this.volumeNamePanel.Controls.Add(this.volumeNameTextBox);

		resources.ApplyResources(this.volumeNamePanel, "it");

		this.volumeNamePanel.Name = "it";

		//@ 
		//@ volumeNameCaptionLabel
		//@ 

		resources.ApplyResources(this.volumeNameCaptionLabel, "ir");

		this.volumeNameCaptionLabel.Name = "ir";

		//@ 
		//@ volumeNameTextBox
		//@ 

		resources.ApplyResources(this.volumeNameTextBox, "iu");

		this.volumeNameTextBox.Name = "iu";

		//@ 
		//@ keySizePanel
		//@ 

		this.keySizePanel.Controls.Add(this.keySizeCaptionLabel);

		this.keySizePanel.Controls.Add(this.keySizeComboBox);

		resources.ApplyResources(this.keySizePanel, "ip");

		this.keySizePanel.Name = "ip";

		//@ 
		//@ keySizeCaptionLabel
		//@ 

		resources.ApplyResources(this.keySizeCaptionLabel, "iq");

		this.keySizeCaptionLabel.Name = "iq";

		//@ 
		//@ keySizeComboBox
		//@ 

		this.keySizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

		this.keySizeComboBox.FormattingEnabled = true;

		resources.ApplyResources(this.keySizeComboBox, "iv");

		this.keySizeComboBox.Name = "iv";

		//@ 
		//@ chunkSizePanel
		//@ 

		this.chunkSizePanel.Controls.Add(this.chunkSizeCaptionLabel);

		this.chunkSizePanel.Controls.Add(this.chunkSizeTextBox);

		this.chunkSizePanel.Controls.Add(this.chunkSizeUnitLabel);

		resources.ApplyResources(this.chunkSizePanel, "iw");

		this.chunkSizePanel.Name = "iw";

		//@ 
		//@ chunkSizeCaptionLabel
		//@ 

		resources.ApplyResources(this.chunkSizeCaptionLabel, "ix");

		this.chunkSizeCaptionLabel.Name = "ix";

		//@ 
		//@ chunkSizeTextBox
		//@ 

		resources.ApplyResources(this.chunkSizeTextBox, "iy");

		this.chunkSizeTextBox.Name = "iy";

		//@ 
		//@ chunkSizeUnitLabel
		//@ 

		resources.ApplyResources(this.chunkSizeUnitLabel, "iz");

		this.chunkSizeUnitLabel.Name = "iz";

		//@ 
		//@ optionsTablePanel
		//@ 

		resources.ApplyResources(this.optionsTablePanel, "ko");

		this.optionsTablePanel.Controls.Add(this.rememberSettingsCheckBox, 0, 0);

		this.optionsTablePanel.Controls.Add(this.forceRemovableCheckBox, 1, 0);

		this.optionsTablePanel.Controls.Add(this.encryptNamesCheckBox, 1, 1);

		this.optionsTablePanel.Controls.Add(this.defaultModeCheckBox, 0, 3);

		this.optionsTablePanel.Controls.Add(this.useSystemMountCheckBox, 0, 2);

		this.optionsTablePanel.Controls.Add(this.forceNetworkCheckBox, 1, 2);

		this.optionsTablePanel.Controls.Add(this.forceFixedCheckBox, 0, 1);

		this.optionsTablePanel.Name = "ko";

		//@ 
		//@ configFilePanel
		//@ 

		this.configFilePanel.Controls.Add(this.configFileTextBox);

		this.configFilePanel.Controls.Add(this.configFileBrowseButton);

		this.configFilePanel.Controls.Add(this.customConfigCheckBox);

		resources.ApplyResources(this.configFilePanel, "jq");

		this.configFilePanel.Name = "jq";

		//@ 
		//@ configFileTextBox
		//@ 

		resources.ApplyResources(this.configFileTextBox, "jr");

		this.configFileTextBox.Name = "jr";

		//@ 
		//@ configFileBrowseButton
		//@ 

		resources.ApplyResources(this.configFileBrowseButton, "js");

		this.configFileBrowseButton.Name = "js";

		this.configFileBrowseButton.UseVisualStyleBackColor = true;

		this.configFileBrowseButton.Click += new System.EventHandler(this.OnConfigBrowseClick);

		//@ 
		//@ customConfigCheckBox
		//@ 

		resources.ApplyResources(this.customConfigCheckBox, "jt");

		this.customConfigCheckBox.Name = "jt";

		this.customConfigCheckBox.UseVisualStyleBackColor = true;

		this.customConfigCheckBox.CheckedChanged += new System.EventHandler(this.OnCustomConfigChanged);

		//@ 
		//@ settingsLinkLabel
		//@ 

		resources.ApplyResources(this.settingsLinkLabel, "ku");

		this.settingsLinkLabel.Name = "ku";

		this.settingsLinkLabel.TabStop = true;

		this.settingsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnSettingsLinkClicked);

		//@ 
		//@ finishPage
		//@ 

		this.finishPage.BackColor = System.Drawing.Color.White;

		this.finishPage.Controls.Add(this.finishFlowPanel);

		resources.ApplyResources(this.finishPage, "kc");

		this.finishPage.Name = "kc";

		//@ 
		//@ finishFlowPanel
		//@ 

		this.finishFlowPanel.Controls.Add(this.finishTitleLabel);

		this.finishFlowPanel.Controls.Add(this.finishTablePanel);

		this.finishFlowPanel.Controls.Add(this.finishNoteLabel);

		this.finishFlowPanel.Controls.Add(this.backupPanel);

		this.finishFlowPanel.Controls.Add(this.helpLinkLabel);

		this.finishFlowPanel.Controls.Add(this.openAfterFinishCheckBox);

		resources.ApplyResources(this.finishFlowPanel, "kd");

		this.finishFlowPanel.Name = "kd";

		//@ 
		//@ finishTitleLabel
		//@ 

		resources.ApplyResources(this.finishTitleLabel, "ke");

		this.finishTitleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);

		this.finishTitleLabel.Name = "ke";

		//@ 
		//@ finishTablePanel
		//@ 

		resources.ApplyResources(this.finishTablePanel, "kk");

		this.finishTablePanel.Controls.Add(this.finishPictureBox, 1, 0);

		this.finishTablePanel.Controls.Add(this.finishDescriptionLabel, 0, 0);

		this.finishTablePanel.Name = "kk";

		//@ 
		//@ finishPictureBox
		//@ 

		this.finishPictureBox.Image = LocalizedResources.GetImage31();

		resources.ApplyResources(this.finishPictureBox, "kl");

		this.finishPictureBox.Name = "kl";

		this.finishPictureBox.TabStop = false;

		//@ 
		//@ finishDescriptionLabel
		//@ 

		resources.ApplyResources(this.finishDescriptionLabel, "kf");

		this.finishDescriptionLabel.Name = "kf";

		//@ 
		//@ finishNoteLabel
		//@ 

		resources.ApplyResources(this.finishNoteLabel, "kg");

		this.finishNoteLabel.Name = "kg";

		//@ 
		//@ backupPanel
		//@ 

		resources.ApplyResources(this.backupPanel, "kh");

		this.backupPanel.Controls.Add(this.backupButton);

		this.backupPanel.Name = "kh";

		//@ 
		//@ backupButton
		//@ 

		resources.ApplyResources(this.backupButton, "ki");

		this.backupButton.Name = "ki";

		this.backupButton.UseVisualStyleBackColor = true;

		this.backupButton.Click += new System.EventHandler(this.OnBackupClick);

		//@ 
		//@ helpLinkLabel
		//@ 

		resources.ApplyResources(this.helpLinkLabel, "ks");

		this.helpLinkLabel.Name = "ks";

		this.helpLinkLabel.TabStop = true;

		this.helpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnHelpLinkClicked);

		//@ 
		//@ openAfterFinishCheckBox
		//@ 

		resources.ApplyResources(this.openAfterFinishCheckBox, "km");

		this.openAfterFinishCheckBox.Checked = true;

		this.openAfterFinishCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;

		this.openAfterFinishCheckBox.Name = "km";

		this.openAfterFinishCheckBox.UseVisualStyleBackColor = true;

		//@ 
		//@ MainForm2
		//@ 

		this.AcceptButton = this.nextButton;

		resources.ApplyResources(this, "this");

		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

		this.BackColor = System.Drawing.Color.White;

		this.Controls.Add(this.buttonBorderPanel);

		this.Controls.Add(this.wizardTabs);

		this.MaximizeBox = false;

		this.MinimizeBox = false;

		this.Name = "p";

		this.ShowIcon = false;

		this.ShowInTaskbar = false;

		this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);

		this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);

		this.buttonBorderPanel.ResumeLayout(false);

		this.buttonPanel.ResumeLayout(false);

		this.wizardTabs.ResumeLayout(false);

		this.welcomePage.ResumeLayout(false);

		this.welcomeFlowPanel.ResumeLayout(false);

		this.welcomeFlowPanel.PerformLayout();

		this.locationPage.ResumeLayout(false);

		this.locationFlowPanel.ResumeLayout(false);

		this.locationFlowPanel.PerformLayout();

		this.providerTablePanel.ResumeLayout(false);

		this.providerTablePanel.PerformLayout();

		this.folderPanel.ResumeLayout(false);

		this.folderPanel.PerformLayout();

		this.folderNamePanel.ResumeLayout(false);

		this.folderNamePanel.PerformLayout();

		this.resultPathPanel.ResumeLayout(false);

		this.resultPathPanel.PerformLayout();

		this.errorTablePanel.ResumeLayout(false);

		this.errorTablePanel.PerformLayout();

		((System.ComponentModel.ISupportInitialize)(this.errorPictureBox)).EndInit();

		this.drivePage.ResumeLayout(false);

		this.driveFlowPanel.ResumeLayout(false);

		this.driveFlowPanel.PerformLayout();

		this.driveSelectionPanel.ResumeLayout(false);

		this.driveSelectionPanel.PerformLayout();

		this.passwordPage.ResumeLayout(false);

		this.passwordFlowPanel.ResumeLayout(false);

		this.passwordFlowPanel.PerformLayout();

		this.settingsPage.ResumeLayout(false);

		this.settingsFlowPanel.ResumeLayout(false);

		this.settingsFlowPanel.PerformLayout();

		this.volumeNamePanel.ResumeLayout(false);

		this.volumeNamePanel.PerformLayout();

		this.keySizePanel.ResumeLayout(false);

		this.keySizePanel.PerformLayout();

		this.chunkSizePanel.ResumeLayout(false);

		this.chunkSizePanel.PerformLayout();

		this.optionsTablePanel.ResumeLayout(false);

		this.optionsTablePanel.PerformLayout();

		this.configFilePanel.ResumeLayout(false);

		this.configFilePanel.PerformLayout();

		this.finishPage.ResumeLayout(false);

		this.finishFlowPanel.ResumeLayout(false);

		this.finishFlowPanel.PerformLayout();

		this.finishTablePanel.ResumeLayout(false);

		this.finishTablePanel.PerformLayout();

		((System.ComponentModel.ISupportInitialize)(this.finishPictureBox)).EndInit();

		this.backupPanel.ResumeLayout(false);

		this.ResumeLayout(false);
	}

	/// <summary>
	/// Compares only the first character of the two drive names, ignoring case, so "x:\" and "X:"
	/// count as the same drive.
	/// </summary>
	private bool IsOtherDrive(DriveInfo drive)
	{
		return (!string.Equals(drive.Name.Substring(0, 1), editedMount.DriveLetter().Substring(0, 1), StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// Compares the whole drive letter strings with case-sensitive equality, unlike IsOtherDrive.
	/// </summary>
	private bool IsOtherMount(CryptoMount mount)
	{
		return (!mount.DriveLetter().Equals(editedMount.DriveLetter()));
	}
}
