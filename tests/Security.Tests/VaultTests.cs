using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml;
using CallbackFS;
using RenteVia.Properties;
using Xunit;
using Timer = System.Windows.Forms.Timer;

// Vaults as a user works them: the wizard, the password dialogs, the main window's and the tray's
// commands, and the vault list kept in the settings. The mount itself is behind the licence check.
public class VaultTests : IDisposable
{
	const string Password = "pass word";
	readonly TrayController tray;
	// The texts of the message boxes answered while an action ran, in order.
	readonly List<string> messages = new List<string>();

	public VaultTests()
	{
		tray = TestSupport.ResetProgram();
		tray.TrayIcon = new NotifyIcon();
		Settings.Default.advancedMode = true;
		Settings.Default.checkForUpdates = false;
	}

	public void Dispose()
	{
		foreach (CryptoMount vault in Program.MainContext.Vaults.Where(v => v.IsMounted))
		{
			vault.Unmount();
		}
		CallbackFileSystem.SetRegistered(false);
		Program.MainContext.TrayIcon.Dispose();
		foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
		{
			form.Dispose();
		}
		MainForm2.IsWindowOpen = false;
	}

	static object Call(object target, string method, params object[] args)
	{
		try
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			throw;
		}
	}

	static T Get<T>(object target, string field)
	{
		Type type = target.GetType();
		while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null)
		{
			type = type.BaseType;
		}
		return (T)type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	// Runs the action while a timer answers the dialogs it opens: a message box (Mono's form) gets
	// `reply`, or what `replyTo` gives for its text (the text goes to messages); any other form is
	// handed to `handle`.
	void Answering(Action action, DialogResult reply = DialogResult.Yes, Action<Form> handle = null, Func<string, DialogResult> replyTo = null)
	{
		HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
		using (Timer timer = new Timer { Interval = 50 })
		{
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(seen.Add).ToList())
				{
					if (form.GetType().Name == "MessageBoxForm")
					{
						messages.Add(Get<string>(form, "msgbox_text"));
						form.DialogResult = replyTo == null ? reply : replyTo(messages.Last());
					}
					else if (handle != null)
					{
						form.BeginInvoke(handle, form);
					}
				}
			};
			timer.Start();
			action();
		}
	}

	void Click(object form, string handler, DialogResult reply = DialogResult.Yes, Action<Form> handle = null)
	{
		Answering(() => Call(form, handler, null, EventArgs.Empty), reply, handle);
	}

	static void Put(Control control, string field, string text)
	{
		Get<TextBox>(control, field).Text = text;
	}

	// A wrong value that a test puts in one of the wizard's fields in place of the good one.
	string badField, badValue;

	void Enter(Control control, string field, string text)
	{
		Put(control, field, field == badField ? badValue : text);
	}

	static string Text(int number)
	{
		return (string)typeof(LocalizedResources).GetMethod("GetText" + number).Invoke(null, null);
	}

	// The wizard as the main window's Add opens it (advanced mode), or as the first run opens it
	// from its welcome page: folder and name, drive letter, the password typed twice, settings
	// (advanced only), each page left with Next.
	MainForm2 Create(string parent, string letter, bool mountAtStart = true, bool firstRun = false)
	{
		MainForm2 wizard = new MainForm2();
		if (firstRun)
		{
			Settings.Default.advancedMode = false;
			wizard.ReopenAsFirstPage();
			wizard.SwitchToBasicMode();
		}
		wizard.Show();
		if (firstRun)
		{
			Click(wizard, "OnNextClick");
		}
		Enter(wizard, "folderTextBox", parent);
		Enter(wizard, "folderNameTextBox", "Safe");
		Click(wizard, "OnNextClick");
		Get<ComboBox>(wizard, "driveComboBox").SelectedItem = letter;
		Click(wizard, "OnNextClick");
		Control setter = Get<Control>(wizard, "passwordSetter");
		Enter(setter, "newTextBox", Password);
		Enter(setter, "repeatTextBox", Password);
		Click(wizard, "OnNextClick");
		if (!firstRun)
		{
			Get<CheckBox>(wizard, "rememberSettingsCheckBox").Checked = mountAtStart;
			Enter(wizard, "chunkSizeTextBox", "8192");
			Enter(wizard, "volumeNameTextBox", "Safe");
			Click(wizard, "OnNextClick");
		}
		return wizard;
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void WizardMakesTheFolderAndKeyFileAndBehindTheCheckMountsListsAndSavesTheVault(bool registered, bool firstRun)
	{
		CallbackFileSystem.SetRegistered(registered);
		string parent = TestSupport.NewFolder();
		MainForm2 wizard = Create(parent, "X:", true, firstRun);

		CryptorSettings key = CryptorSettings.Load(Path.Combine(parent, "Safe", CryptorSettings.PrimaryConfigFileName));
		Assert.Equal(firstRun ? 4096 : 8192, key.ChunkSize);
		Open(key, Password);
		if (!registered)
		{
			Assert.Equal(new[] { LocalizedResources.GetText82() }, messages);
			Assert.Empty(tray.Vaults);
			return;
		}
		Assert.Empty(messages);
		CryptoMount vault = Assert.Single(tray.Vaults);
		Assert.True(vault.IsMounted);
		Assert.Equal("X:", Assert.Single(VolumeRegistry.LoadVolumes()).DriveLetter());
		Assert.Same(Get<TabPage>(wizard, "finishPage"), Get<TabControl>(wizard, "wizardTabs").SelectedTab);
	}

	// A vault made in the wizard, listed, not mounted; its password kept or not.
	CryptoMount Vault(bool keepPassword = true, bool encryptNames = false)
	{
		MainForm2 wizard = Filled(keepPassword, encryptNames);
		Click(wizard, "OnNextClick");
		wizard.Close();
		return tray.Vaults.Last();
	}

	// The wizard with every field filled in, on its settings page (the last input step).
	MainForm2 Filled(bool keepPassword = true, bool encryptNames = false)
	{
		MainForm2 wizard = new MainForm2();
		wizard.Show();
		Put(wizard, "folderTextBox", TestSupport.NewFolder());
		Put(wizard, "folderNameTextBox", "Safe");
		Control setter = Get<Control>(wizard, "passwordSetter");
		Put(setter, "newTextBox", Password);
		Put(setter, "repeatTextBox", Password);
		Get<CheckBox>(wizard, "keepPasswordCheckBox").Checked = keepPassword;
		Get<CheckBox>(wizard, "rememberSettingsCheckBox").Checked = false;
		Get<CheckBox>(wizard, "defaultModeCheckBox").Checked = encryptNames;
		Get<TabControl>(wizard, "wizardTabs").SelectedTab = Get<TabPage>(wizard, "settingsPage");
		return wizard;
	}

	// A custom key file that the user then declines: no vault, and the wizard stays on its page.
	[Fact]
	public void DecliningTheCustomKeyFileMakesNoVaultAndKeepsTheWizardOnItsPage()
	{
		MainForm2 wizard = Filled();
		Get<CheckBox>(wizard, "customConfigCheckBox").Checked = true;
		Put(wizard, "configFileTextBox", Path.Combine(TestSupport.NewFolder(), "custom.key"));
		Click(wizard, "OnNextClick", DialogResult.No);

		Assert.Equal(new[] { LocalizedResources.GetText153() }, messages);
		Assert.Same(Get<TabPage>(wizard, "settingsPage"), Get<TabControl>(wizard, "wizardTabs").SelectedTab);
		Assert.Empty(tray.Vaults);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void WizardImportsAVaultFolderAndRefusesOneWithoutAKeyFile(bool hasKey)
	{
		string folder = hasKey ? Vault().LocalPath() : TestSupport.NewFolder();
		tray.Vaults.Clear();
		MainForm2 wizard = new MainForm2();
		wizard.SwitchToImportMode();
		wizard.Show();
		Put(wizard, "folderTextBox", folder);
		Click(wizard, "OnNextClick");
		Get<ComboBox>(wizard, "driveComboBox").SelectedItem = "W:";
		Click(wizard, "OnNextClick");
		Click(wizard, "OnNextClick");

		if (!hasKey)
		{
			Assert.Equal(new[] { LocalizedResources.GetText87() }, messages);
			Assert.Empty(tray.Vaults);
			return;
		}
		// No password is kept for the imported vault, so its mount asks for one.
		CryptoMount vault = Assert.Single(VolumeRegistry.LoadVolumes());
		Assert.Equal(Tuple.Create(folder, "W:"), Tuple.Create(vault.LocalPath(), vault.DriveLetter()));
		Assert.Same(tray.Vaults[0], Assert.Single(Application.OpenForms.OfType<PasswordForm>()).Entry);
		Assert.True(wizard.IsDisposed);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void WizardEditsAVaultsSettingsAndTheListKeepsThemAndAMountedVaultMovesToItsNewLetter(bool mounted)
	{
		CryptoMount vault = mounted ? MountedVault() : Vault();
		tray.MainWindow.Show();
		Select(vault);
		Click(tray.MainWindow, "editDriveClick", DialogResult.Yes, form =>
		{
			Get<ComboBox>(form, "driveComboBox").SelectedItem = "V:";
			Click(form, "OnNextClick");
			Put(form, "volumeNameTextBox", "Renamed");
			Get<CheckBox>(form, "forceRemovableCheckBox").Checked = true;
			Click(form, "OnNextClick");
		});

		// The vault's own key file is no custom one, so the wizard does not ask about it.
		Assert.DoesNotContain(LocalizedResources.GetText153(), messages);
		CryptoMount saved = Assert.Single(VolumeRegistry.LoadVolumes());
		Assert.Equal(Tuple.Create("V:", "Renamed", true), Tuple.Create(saved.DriveLetter(), saved.VolumeName(), saved.ForceRemovableMode()));
		Assert.Same(vault, Assert.Single(tray.Vaults));
		Assert.Equal(mounted, vault.IsMounted);
		if (mounted)
		{
			Assert.Equal(vault.LocalPath(), Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\RenteVia\MountPoints").GetValue("V:"));
		}
	}

	// Selects the vault's row in the main window's list, as a click on it does.
	Control Select(CryptoMount vault)
	{
		Call(tray.MainWindow, "RefreshLayout");
		Control row = Get<Control>(tray.MainWindow, "tableLayoutPanelClassic").Controls.Cast<Control>().Single(c => c.Tag == vault);
		Call(tray.MainWindow, "driveRowClick", row, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		return row;
	}

	// The tray menu's mount/unmount entry of the vault, after Initialize has built the menu.
	MenuItem Toggle(CryptoMount vault)
	{
		return tray.TrayIcon.ContextMenu.MenuItems.Cast<MenuItem>().Last(i => i.Tag == vault);
	}

	[Fact]
	public void TrayMainWindowAndDoubleClickMountAndUnmountBehindTheCheck()
	{
		Vault();
		tray.Initialize();
		CryptoMount vault = Assert.Single(tray.Vaults);
		tray.MainWindow.Show();
		CallbackFileSystem.SetRegistered(true);
		Action toggle = () => Answering(Toggle(vault).PerformClick);
		Action[] mounts = { toggle, () => { Select(vault); Click(tray.MainWindow, "btnMount"); }, () => Answering(() => Call(tray.MainWindow, "driveRowDoubleClick", Select(vault), EventArgs.Empty)) };
		Action[] unmounts = { toggle, () => { Select(vault); Click(tray.MainWindow, "btnUnmount"); }, toggle };
		for (int i = 0; i < mounts.Length; i++)
		{
			mounts[i]();
			Assert.True(vault.IsMounted);
			Assert.Empty(messages);
			unmounts[i]();
			Assert.False(vault.IsMounted);
			Assert.False(vault.Storage.StoragePresent);
		}
	}

	// The user mounts the vault with the main window's button; no password is kept, so it asks.
	PasswordForm Prompt(CryptoMount vault)
	{
		Select(vault);
		Click(tray.MainWindow, "btnMount");
		return Asked(vault);
	}

	// The password prompt that the vault's mount opened.
	static PasswordForm Asked(CryptoMount vault)
	{
		PasswordForm prompt = Assert.Single(Application.OpenForms.OfType<PasswordForm>());
		Assert.Same(vault, prompt.Entry);
		return prompt;
	}

	// The right password typed into the prompt that the vault's mount opened, and OK. The prompt
	// takes input only on the windows' own thread.
	void Unlock(CryptoMount vault)
	{
		PasswordForm prompt = Asked(vault);
		Assert.False(prompt.InvokeRequired);
		Put(prompt, "passwordTextBox", Password);
		Click(prompt, "OnOkClick");
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PasswordPromptRefusesAWrongPasswordKeepsTheRightOneWhenAskedAndTheMountGoesOn(bool keep)
	{
		CryptoMount vault = Vault(false);
		tray.MainWindow.Show();
		CallbackFileSystem.SetRegistered(true);
		PasswordForm prompt = Prompt(vault);
		Put(prompt, "passwordTextBox", "wrong");
		Click(prompt, "OnOkClick");
		Assert.Equal(new[] { LocalizedResources.GetText146() }, messages);
		Assert.Equal("", Get<TextBox>(prompt, "passwordTextBox").Text);
		messages.Clear();

		Put(prompt, "passwordTextBox", Password);
		Get<CheckBox>(prompt, "keepPasswordCheckBox").Checked = keep;
		Click(prompt, "OnOkClick");
		Assert.True(prompt.IsDisposed);
		Assert.Equal(keep ? Password : "", Assert.Single(VolumeRegistry.LoadVolumes()).Password());
		Assert.True(vault.IsMounted);
		Assert.Empty(messages);
		if (!keep)
		{
			vault.Unmount();
			Prompt(vault).Close();
		}
	}

	static CryptoHelper Open(CryptorSettings key, string password)
	{
		return new CryptoHelper(password, key.WrappedKey, key.KeySizeBits, key.ChunkSize, key.GetSaltBytes(), key.Iterations, true);
	}

	CryptoMount MountedVault(bool encryptNames = false, bool keepPassword = true)
	{
		CryptoMount vault = Vault(keepPassword, encryptNames);
		CallbackFileSystem.SetRegistered(true);
		vault.MountHidden();
		if (!keepPassword)
		{
			Unlock(vault);
		}
		tray.MainWindow.Show();
		Select(vault);
		return vault;
	}

	[Fact]
	public void ChangingAVaultsPasswordChecksTheOldOneAndRewrapsTheKey()
	{
		CryptoMount vault = MountedVault();
		bool refused = false;
		Click(tray.MainWindow, "changePasswordClick", DialogResult.OK, form =>
		{
			Control changer = Get<Control>(form, "passwordChanger");
			Put(changer, "oldTextBox", "wrong");
			Put(changer, "newTextBox", "new word");
			Put(changer, "repeatTextBox", "new word");
			Get<Button>(form, "buttonOK").PerformClick();
			refused = Get<Label>(form, "labelError").Visible && form.Visible;
			Put(changer, "oldTextBox", Password);
			Get<Button>(form, "buttonOK").PerformClick();
		});

		Assert.True(refused);
		CryptorSettings key = CryptorSettings.Load(vault.ConfigFile());
		Assert.Equal(StringTable.GetString(-231601014), Assert.Throws<CryptoException>(() => Open(key, Password)).Data[0]);
		Assert.Equal(vault.ActiveCryptor.EncryptName("a.txt"), Open(key, "new word").EncryptName("a.txt"));
		Assert.Equal("new word", Assert.Single(VolumeRegistry.LoadVolumes()).Password());
	}

	[Fact]
	public void ForgettingAKeptPasswordDropsItFromTheList()
	{
		CryptoMount vault = Vault();
		tray.MainWindow.Show();
		Select(vault);
		Click(tray.MainWindow, "forgetPasswordClick");

		Assert.Equal(new[] { LocalizedResources.GetText162(), LocalizedResources.GetText150() }, messages);
		CryptoMount saved = Assert.Single(VolumeRegistry.LoadVolumes());
		Assert.Equal(Tuple.Create(false, ""), Tuple.Create(saved.keepPassword, saved.Password()));
	}

	// The vault's entries below the folder, as relative paths.
	static string[] Names(string folder)
	{
		return Directory.GetFileSystemEntries(folder, "*", SearchOption.AllDirectories).Select(n => n.Substring(folder.TrimEnd('/').Length + 1)).OrderBy(n => n).ToArray();
	}

	// The menu entry of a mounted vault: a check pass over every entry, then every name converted
	// and the key file's mode flipped, then the vault mounted again (asking for a password not kept).
	// A name that does not convert (a file not the vault's) stays.
	[Theory]
	[InlineData(true, false, true)]
	[InlineData(false, false, false)]
	[InlineData(true, true, true)]
	public void SwitchingNameEncryptionConvertsEveryNameOrStopsBeforeRenamingWhenAnEntryIsInUse(bool encrypted, bool inUse, bool keep)
	{
		tray.SetRegistered(true);
		CryptoMount vault = MountedVault(encrypted, keep);
		string folder = vault.LocalPath();
		Func<string, string> stored = name => encrypted ? vault.ActiveCryptor.EncryptName(name) : name;
		Directory.CreateDirectory(Path.Combine(folder, stored("Sub")));
		File.WriteAllText(Path.Combine(folder, stored("a.txt")), "a");
		File.WriteAllText(Path.Combine(folder, stored("Sub"), stored("b.txt")), "b");
		File.WriteAllText(Path.Combine(folder, "foreign"), "c");
		string[] before = Names(folder);
		string log = null;
		using (FileStream held = inUse ? File.Open(Path.Combine(folder, stored("Sub"), stored("b.txt")), FileMode.Open, FileAccess.Read, FileShare.Read) : null)
		{
			Click(tray.MainWindow, "toggleNameEncryptionClick", DialogResult.Yes, form =>
			{
				if (form is TextInputForm)
				{
					log = ((TextInputForm)form).InputTextBox.Text;
					form.Close();
				}
			});
		}

		Assert.Equal(encrypted == inUse, CryptorSettings.Load(vault.ConfigFile()).IsDefaultMode());
		if (!keep)
		{
			Unlock(vault);
		}
		Assert.Equal(!inUse, vault.IsMounted);
		if (inUse)
		{
			Assert.Equal(before, Names(folder));
			Assert.Contains(LocalizedResources.GetText92(), log);
			return;
		}
		Assert.Null(log);
		encrypted = !encrypted;
		Assert.Equal(before.Length, Names(folder).Length);
		Assert.Subset(new HashSet<string>(Names(folder)), new HashSet<string> { stored("a.txt"), stored("Sub"), stored("Sub") + "/" + stored("b.txt"), stored("foreign"), CryptorSettings.PrimaryConfigFileName });
	}

	// A folder whose new name the file system refuses (too long for it; removable mode lets it past
	// the path check): Retry tries the rename again and does not convert its contents twice.
	[Fact]
	public void RetryingAFailedFolderRenameConvertsItsContentsOnce()
	{
		tray.SetRegistered(true);
		CryptoMount vault = MountedVault();
		vault.ForceRemovableMode(true);
		string folder = Path.Combine(vault.LocalPath(), new string('s', 150));
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "b.txt"), "b");
		int refused = 0;
		Answering(() => Call(tray.MainWindow, "toggleNameEncryptionClick", null, EventArgs.Empty), DialogResult.Yes, form =>
		{
			if (form is TextInputForm)
			{
				form.Close();
			}
		}, text => text != LocalizedResources.GetText142() ? DialogResult.Yes : refused++ == 0 ? DialogResult.Retry : DialogResult.Ignore);

		Assert.Equal(2, refused);
		Assert.Equal(new[] { vault.ActiveCryptor.EncryptName("b.txt") }, Names(folder));
	}

	[Fact]
	public void FinishPageBacksUpTheKeyFile()
	{
		string parent = TestSupport.NewFolder();
		MainForm2 wizard = Create(parent, "X:", false);
		string backup = Path.Combine(TestSupport.NewFolder(), "key.bch");
		Click(wizard, "OnBackupClick", DialogResult.OK, form =>
		{
			FileDialog dialog = Get<FileDialog>(wizard, "backupSaveFileDialog");
			Get<ComboBox>(dialog, "fileNameComboBox").Text = backup;
			Get<Button>(dialog, "openSaveButton").PerformClick();
		});

		Assert.Equal(File.ReadAllBytes(Path.Combine(parent, "Safe", CryptorSettings.PrimaryConfigFileName)), File.ReadAllBytes(backup));
		Assert.Equal(new[] { LocalizedResources.GetText120() }, messages);
		Assert.False(Get<Button>(wizard, "backupButton").Enabled);
	}

	[Fact]
	public void RemovingAMountedVaultUnmountsItAndDropsItFromTheList()
	{
		CryptoMount vault = MountedVault();
		Click(tray.MainWindow, "btnRemove");

		Assert.False(vault.IsMounted);
		Assert.Empty(tray.Vaults);
		Assert.Empty(VolumeRegistry.LoadVolumes());
	}

	// The next run as Program.Main makes it: the settings read again, a new tray controller
	// initialized.
	TrayController NextRun()
	{
		Settings.Default.Reload();
		Program.MainContext.TrayIcon.Dispose();
		Program.MainContext = new TrayController();
		Answering(Program.MainContext.Initialize);
		return Program.MainContext;
	}

	[Fact]
	public void VaultListIsLoadedOnTheNextRun()
	{
		CryptoMount vault = Vault();

		CryptoMount loaded = Assert.Single(NextRun().Vaults);
		Assert.Equal(new[] { vault.LocalPath(), vault.DriveLetter(), Password }, new[] { loaded.LocalPath(), loaded.DriveLetter(), loaded.Password() });
		Assert.Empty(messages);
	}

	[Fact]
	public void LegacySingleVaultSettingIsMigratedOnce()
	{
		string folder = Vault().LocalPath();
		Settings.Default.volumes = "";
		Type protect = Type.GetType("System.Security.Cryptography.ProtectedData, System.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
		byte[] entropy = (byte[])typeof(CryptoHelper).GetField("s_bEntropy", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		Settings.Default.passphrase = Convert.ToBase64String((byte[])protect.GetMethod("Protect").Invoke(null, new object[] { System.Text.Encoding.UTF8.GetBytes(Password), entropy, 0 }));
		Settings.Default.root = folder;
		Settings.Default.checkKey = folder;
		Settings.Default.mountPoint = "Q:";
		Settings.Default.label = "Old";
		Settings.Default.Save();

		for (int run = 0; run < 2; run++)
		{
			CryptoMount vault = Assert.Single(NextRun().Vaults);
			Assert.Equal(new[] { folder, "Q:", "Old", Password }, new[] { vault.LocalPath(), vault.DriveLetter(), vault.VolumeName(), vault.Password() });
			Assert.True(string.IsNullOrEmpty(Settings.Default.root));
		}
	}

	[Theory]
	[InlineData("folderTextBox", "", 89)]
	[InlineData("folderTextBox", "/nowhere/at/all", 134)]
	[InlineData("folderNameTextBox", "", 88)]
	[InlineData("folderNameTextBox", ".", 79)]
	[InlineData("repeatTextBox", "other", 0)]
	[InlineData("newTextBox", "", 0)]
	[InlineData("volumeNameTextBox", "a name longer than thirty-two chars", 80)]
	[InlineData("chunkSizeTextBox", "4100", 57)]
	public void WizardRefusesABadInputOnItsPageAndMakesNoVault(string field, string value, int text)
	{
		badField = field;
		badValue = value;
		string parent = TestSupport.NewFolder();
		MainForm2 wizard = Create(parent, "X:");

		string error = text == 0 ? Get<RenteVia.Controls.PasswordSetter>(wizard, "passwordSetter").Error : Text(text);
		Assert.Equal(new[] { error }, messages.Distinct());
		Assert.Empty(Directory.GetFileSystemEntries(parent));
		Assert.Empty(tray.Vaults);
	}

	// A key file that does not load, or a missing folder, keeps the vault from mounting; the reason
	// is shown.
	[Theory]
	[InlineData("keyEncryptionMethods/algorithm", "DSA", 74)]
	[InlineData("PublicKeyEncryptionMethod/algorithm", "AES", 71)]
	[InlineData("DkRounds", "100", 75)]
	[InlineData("IvRoundLength", "4100", 73)]
	[InlineData("Compression", "1", 77)]
	[InlineData("HmacLength", "7", 76)]
	[InlineData(null, null, 85)]
	public void AKeyFileThatDoesNotLoadOrAMissingFolderKeepsTheVaultFromMounting(string element, string value, int text)
	{
		CryptoMount vault = Vault();
		XmlDocument key = new XmlDocument { XmlResolver = null };
		key.Load(vault.ConfigFile());
		if (element == null)
		{
			Directory.Delete(vault.LocalPath(), true);
		}
		else
		{
			key.SelectSingleNode("//Metadata/" + element).InnerText = value;
			key.Save(vault.ConfigFile());
		}
		CallbackFileSystem.SetRegistered(true);
		tray.MainWindow.Show();
		Select(vault);
		Click(tray.MainWindow, "btnMount");

		Assert.Equal(new[] { element == null ? Text(text) : LocalizedResources.GetText61() + " " + Text(text) }, messages);
		Assert.False(vault.IsMounted);
	}
}
