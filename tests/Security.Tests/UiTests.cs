/*
 * Drives the WinForms UI in-process. Each test saves a vault list, builds and initializes a
 * TrayController, then clicks menu items and buttons and reads private fields through reflection.
 * A modal dialog blocks the test's thread, so Answering runs a WinForms timer whose ticks are
 * pumped by the dialog's own message loop; each tick hands every newly visible form to the next
 * queued answer. Browsing a drive is observed through a shell script named explorer.exe that
 * records its arguments. Dispose unmounts vaults, disposes forms and restores PATH, the password
 * provider and the settings for the next test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CallbackFS;
using RenteVia.Controls;
using RenteVia.Properties;
using Xunit;

// The tray menu, the main window, preferences and the app password as a user works them: menu items
// and buttons clicked, and each modal dialog answered by a timer once it is on screen.
public class UiTests : IDisposable
{
	/// <summary>
	/// These flags reach private and static members alike, for Get, Call and the field resets.
	/// </summary>
	const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	// The shell's stand-in while a test browses a drive: an explorer.exe put first on PATH that writes
	// its arguments to a file.
	static readonly string ExplorerLog = Path.Combine(TestSupport.NewFolder(), "explorer.txt");
	/// <summary>
	/// PATH is captured before UseExplorer prepends to it, and Dispose restores it.
	/// </summary>
	readonly string path = Environment.GetEnvironmentVariable("PATH");

	static void UseExplorer()
	{
		string bin = Path.GetDirectoryName(ExplorerLog);
		// The script writes to a temporary file and then renames it, so ExplorerOpened never reads
		// a half-written log.
		File.WriteAllText(Path.Combine(bin, "explorer.exe"), "#!/bin/sh\necho \"$@\" > " + ExplorerLog + ".tmp && mv " + ExplorerLog + ".tmp " + ExplorerLog + "\n");
		Process.Start("chmod", "+x " + Path.Combine(bin, "explorer.exe")).WaitForExit();
		// Putting the script's folder first on PATH means it is found before any other
		// explorer.exe.
		Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
	}

	public UiTests()
	{
		TestSupport.ResetProgram();
		CallbackFileSystem.SetRegistered(true);
	}

	public void Dispose()
	{
		foreach (CryptoMount vault in Program.MainContext.Vaults.Where(v => v.IsMounted).ToList())
		{
			vault.Unmount();
		}
		// Disposing a form removes it from OpenForms, so the loop runs over a copy.
		foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
		{
			form.Dispose();
		}
		Program.MainContext.TrayIcon?.Dispose();
		CallbackFileSystem.SetRegistered(false);
		Environment.SetEnvironmentVariable("PATH", path);
		// The static password provider is cleared so that an app password from one test doesn't
		// unlock the list in the next.
		typeof(VolumeRegistry).GetField("passwordProvider", Members).SetValue(null, null);
		TestSupport.ResetProgram();
	}

	// A vault as the wizard makes one (TestSupport.NewVault), not mounted at start.
	static CryptoMount NewVault(string name, string letter)
	{
		CryptoMount vault = TestSupport.NewVault(letter, false);
		vault.VolumeName(name);
		vault.rememberSettings = false;
		return vault;
	}

	// The start after the login: the stored list loaded and the tray menu built.
	static TrayController Start(bool advanced, params CryptoMount[] vaults)
	{
		Settings.Default.checkForUpdates = false;
		VolumeRegistry.SetAdvancedMode(advanced);
		// Initialize loads the list saved here, so tests take their vaults from tray.Vaults rather
		// than using the objects passed in.
		VolumeRegistry.SaveVolumes(vaults.ToList());
		Program.MainContext = new TrayController();
		Program.MainContext.Initialize();
		return Program.MainContext;
	}

	static T Get<T>(object owner, string name)
	{
		// The field is found by name at any visibility, and T must match its type or the cast
		// throws.
		return (T)owner.GetType().GetField(name, Members).GetValue(owner);
	}

	/// <summary>
	/// When owner is a Type, the method is static and is invoked with a null target.
	/// </summary>
	static void Call(object owner, string name, params object[] args)
	{
		try
		{
			(owner as Type ?? owner.GetType()).GetMethod(name, Members).Invoke(owner is Type ? null : owner, args);
		}
		catch (TargetInvocationException e)
		{
			// The inner exception is rethrown so callers see what the handler threw.
			throw e.InnerException;
		}
	}

	// Runs the action; each form that comes up meanwhile is handed, once visible, to the next answer
	// (or closed when none is left). Returns the texts of the message boxes that came up.
	static List<string> Answering(Action action, params Action<Form>[] answers)
	{
		List<string> boxes = new List<string>();
		// Forms already visible are marked as seen, so only forms opened by the action receive
		// answers.
		HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>().Where(f => f.Visible));
		Queue<Action<Form>> next = new Queue<Action<Form>>(answers);
		using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
		{
			timer.Tick += delegate
			{
				// seen.Add is false for a form already handled, so each form is answered once even
				// though the timer ticks every 100 ms.
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && seen.Add(f)).ToList())
				{
					if (form.GetType().Name.Contains("MessageBox"))
					{
						boxes.Add(Get<string>(form, "msgbox_text"));
					}
					// When the queue is empty, any extra form is closed so that the action can
					// return.
					Action<Form> answer = next.Count > 0 ? next.Dequeue() : f => f.Close();
					// The answer is posted to the form's thread and runs after this tick
					// completes.
					form.BeginInvoke(new Action(() => answer(form)));
				}
			};
			timer.Start();
			// A modal dialog shown inside the action pumps messages, which keeps the timer
			// ticking.
			action();
		}
		// Every queued answer must have been used, so a dialog that never appeared fails the test
		// here.
		Assert.Empty(next);
		return boxes;
	}

	// A message box's button: 0 is OK or Yes, 1 is No.
	static Action<Form> Press(int button)
	{
		// The button is picked by its position among the box's Button controls.
		return box => box.Controls.OfType<Button>().ElementAt(button).PerformClick();
	}

	static string ExplorerOpened()
	{
		// The loop polls for up to 100 × 100 ms, or ten seconds, for the renamed log.
		for (int i = 0; i < 100 && !File.Exists(ExplorerLog); i++)
		{
			Thread.Sleep(100);
		}
		string opened = File.ReadAllText(ExplorerLog).Trim();
		// The log is deleted so that the next call waits for a fresh write.
		File.Delete(ExplorerLog);
		return opened;
	}

	static List<MenuItem> TrayMenu(TrayController tray)
	{
		// Separator items ("-") are dropped so that indexes count only real entries.
		return tray.TrayIcon.ContextMenu.MenuItems.Cast<MenuItem>().Where(i => i.Text != "-").ToList();
	}

	[Fact]
	public void TrayMenuMountsThenBrowsesTheVaultShowsTheMainWindowAndAbout()
	{
		UseExplorer();
		TrayController tray = Start(false, NewVault("Docs", "X:"));
		CryptoMount vault = tray.Vaults.Single();
		Assert.Equal(new[] { tray.OpenItem, tray.ShowMainItem, tray.AboutItem, tray.ExitItem }, TrayMenu(tray));
		Assert.True(tray.OpenItem.DefaultItem);

		// The first click mounts. Afterwards the item's text holds GetText113 formatted with an
		// empty argument, and a second click browses the mounted drive.
		tray.OpenItem.PerformClick();
		Assert.True(vault.IsMounted);
		Assert.Contains(string.Format(LocalizedResources.GetText113(), string.Empty), tray.OpenItem.Text, StringComparison.OrdinalIgnoreCase);
		tray.OpenItem.PerformClick();
		Assert.Equal(vault.DriveLetter(), ExplorerOpened());
		Assert.True(vault.IsMounted);

		tray.ShowMainItem.PerformClick();
		Assert.True(tray.MainWindow.Visible);
		tray.AboutItem.PerformClick();
		Assert.Single(Application.OpenForms.OfType<StatusForm>(), f => f.Visible);
	}

	[Fact]
	public void AdvancedTrayMenuHasEntriesPerVaultAndMountAllAndUnmountAllByWhatIsMounted()
	{
		UseExplorer();
		TrayController tray = Start(true, NewVault("Docs", "X:"), NewVault("Photos", "Y:"));
		CryptoMount docs = tray.Vaults[0], photos = tray.Vaults[1];
		List<MenuItem> menu = TrayMenu(tray);
		// Show main window, a mount entry per vault, mount all, unmount all, About, Exit.
		Assert.Equal(new[] { tray.ShowMainItem, tray.AboutItem, tray.ExitItem }, new[] { menu[0], menu[5], menu[6] });
		// Only the entries at 1 and 2 carry a vault, one per vault.
		Assert.Equal(new object[] { null, docs, photos, null, null, null, null }, menu.Select(i => i.Tag));
		// With nothing mounted, mount all is enabled and unmount all is disabled.
		Assert.Equal(new[] { true, false }, new[] { menu[3].Enabled, menu[4].Enabled });

		// The menu is rebuilt after mounting, so it is read again.
		menu[3].PerformClick();
		Assert.True(docs.IsMounted && photos.IsMounted);
		menu = TrayMenu(tray);
		// A mounted vault has a browse entry before its unmount entry.
		Assert.Equal(new object[] { docs, docs, photos, photos }, menu.Skip(1).Take(4).Select(i => i.Tag));
		// Each mounted vault now has two entries, so mount all and unmount all move to indexes 5
		// and 6.
		Assert.Equal(new[] { false, true }, new[] { menu[5].Enabled, menu[6].Enabled });
		// Index 3 is the first entry tagged with photos, which is its browse entry.
		menu[3].PerformClick();
		Assert.Equal(photos.DriveLetter(), ExplorerOpened());

		// Index 2 is the unmount entry for docs. Afterwards docs has one entry again, so mount all
		// and unmount all sit at 4 and 5, both enabled.
		menu[2].PerformClick();
		Assert.False(docs.IsMounted);
		menu = TrayMenu(tray);
		Assert.Equal(new[] { true, true }, new[] { menu[4].Enabled, menu[5].Enabled });
		menu[5].PerformClick();
		Assert.False(photos.IsMounted);
	}

	[Fact]
	public void SimpleWindowOpensTheWizardForAFolderAndConfirmTakesTheChosenLetterAndMounts()
	{
		TrayController tray = Start(false, NewVault("Docs", "X:"));
		CryptoMount vault = tray.Vaults.Single();
		tray.ShowMainItem.PerformClick();
		MainForm main = tray.MainWindow;
		Assert.Equal(vault.LocalPath(), Get<TextBox>(main, "textBoxRepositoryFolder").Text);

		int wizardMode = -1;
		// The folder button opens the wizard, and its private mode is read before it is closed.
		Answering(() => Get<Button>(main, "buttonSelectCloudStorageDirectory").PerformClick(), wizard => { wizardMode = Get<int>(wizard, "mode"); wizard.Close(); });
		Assert.Equal(2, wizardMode);

		// No letter chosen (the list's entries are not the stored "X:"): the list is saved without one.
		ComboBox letters = Get<ComboBox>(main, "comboBoxLetters");
		// The message box that comes up is answered with OK.
		Answering(() => Get<Button>(main, "btnConfirmChanges").PerformClick(), Press(0));
		Assert.Null(VolumeRegistry.LoadVolumes().Single().DriveLetter());
		tray.ShowMainItem.PerformClick();
		// The letter entry is built from "Q" and that string table entry, as they stand.
		letters.SelectedIndex = letters.Items.IndexOf("Q" + StringTable.GetString(-231598888));
		Get<Button>(main, "btnConfirmChanges").PerformClick();
		// A confirm that succeeds hides the window and mounts the vault.
		Assert.False(main.Visible);
		Assert.True(vault.IsMounted);
		Assert.Equal(letters.SelectedItem, vault.DriveLetter());
		Assert.Equal(vault.DriveLetter(), VolumeRegistry.LoadVolumes().Single().DriveLetter());
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void ConfirmSaysWhatIsMissingFirst(int missing)
	{
		// This controller was never initialized, so it is given a NotifyIcon by hand.
		TrayController tray = Program.MainContext;
		tray.TrayIcon = new NotifyIcon();
		// The index matches missing: 0 is an empty list, 1 a missing folder and 2 a missing key
		// file.
		string[] messages = { LocalizedResources.GetText131(), LocalizedResources.GetText132(), LocalizedResources.GetText129() };
		if (missing > 0)
		{
			// A vault whose folder (1) or key file (2) is gone.
			CryptoMount vault = NewVault("Docs", "X:");
			tray.Vaults.Add(vault);
			if (missing == 1)
			{
				Directory.Delete(vault.LocalPath(), true);
			}
			else
			{
				File.Delete(vault.ConfigFile());
			}
		}
		tray.MainWindow.Show();

		// Exactly one message box appears, and the window stays open.
		Assert.Equal(new[] { messages[missing] }, Answering(() => Get<Button>(tray.MainWindow, "btnConfirmChanges").PerformClick(), Press(0)));
		Assert.True(tray.MainWindow.Visible);
	}

	static ContextMenuStrip OpenContextMenu()
	{
		// The newest visible ContextMenuStrip is found through ToolStripManager's private static
		// list of weak references.
		return ((List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", Members).GetValue(null)).Select(w => w.Target).OfType<ContextMenuStrip>().Last(m => m.Visible);
	}

	static Control Row(MainForm main, int index)
	{
		// Rows are the controls named "tableRow", in list order.
		return Get<TableLayoutPanel>(main, "tableLayoutPanelClassic").Controls.Cast<Control>().Where(c => c.Name == "tableRow").ElementAt(index);
	}

	[Fact]
	public void AdvancedWindowListsTheVaultsShowsTheSelectedOneAndItsMenuMountsAndUnmountsIt()
	{
		TrayController tray = Start(true, NewVault("Docs", "X:"), NewVault("Photos", "Y:"));
		tray.ShowMainItem.PerformClick();
		MainForm main = tray.MainWindow;
		Assert.Equal(tray.Vaults, new[] { Row(main, 0).Tag, Row(main, 1).Tag });
		// The details panel stays hidden until a row is selected.
		Assert.False(Get<Panel>(main, "panel13").Visible);
		Assert.True(Get<ToolStripButton>(main, "btnAdd").Visible);

		// A click on a row's path label selects the row.
		Control path = Row(main, 1).Controls[0].Controls[2];
		// The private handler is invoked directly with a left click at (5,5).
		Call(main, "driveRowClick", path, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
		Assert.True(Get<Panel>(main, "panel13").Visible);
		Assert.Equal(tray.Vaults[1].LocalPath(), Get<Label>(main, "label5C").Text);
		Assert.Equal(LocalizedResources.GetText7(), Get<Label>(main, "label4").Text);
		Assert.True(Get<ToolStripButton>(main, "driveListControlMount").Enabled);
		Assert.False(Get<ToolStripButton>(main, "driveListControlUnmount").Enabled);

		// Right click: mount (bold, the default), edit, remove.
		Call(main, "driveRowClick", path, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
		ContextMenuStrip menu = OpenContextMenu();
		Assert.Equal(4, menu.Items.Count);
		Assert.True(menu.Items[0].Font.Bold);
		menu.Items[0].PerformClick();
		Assert.True(tray.Vaults[1].IsMounted);
		// The menu is disposed so that the next OpenContextMenu call finds the new one.
		menu.Dispose();

		// Mounted: browse, unmount, change password, forget password, name encryption, edit, remove.
		Call(main, "driveRowClick", Row(main, 1), new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
		Assert.Equal(LocalizedResources.GetText5(), Get<Label>(main, "label4").Text);
		menu = OpenContextMenu();
		// Only ToolStripMenuItem entries are counted, which leaves out separators.
		Assert.Equal(7, menu.Items.OfType<ToolStripMenuItem>().Count());
		menu.Items[1].PerformClick();
		Assert.False(tray.Vaults[1].IsMounted);
		menu.Dispose();
	}

	[Fact]
	public void SwitchingModesAsksFirstAndSimpleModeKeepsOnlyTheFirstVault()
	{
		TrayController tray = Start(true, NewVault("Docs", "X:"), NewVault("Photos", "Y:"));
		CryptoMount photos = tray.Vaults[1];
		// Photos is mounted beforehand, to show that leaving advanced mode unmounts the vaults it
		// drops.
		photos.MountHidden();
		tray.ShowMainItem.PerformClick();
		ToolStripButton switchMode = Get<ToolStripButton>(tray.MainWindow, "menuItemLang");

		Assert.Equal(new[] { LocalizedResources.GetText168() }, Answering(switchMode.PerformClick, Press(0)));
		Assert.False(VolumeRegistry.GetAdvancedMode());
		// The saved list is matched to the loaded vaults by LocalPath, and it must hold only the
		// first one.
		Assert.Equal(tray.Vaults.Take(1), VolumeRegistry.LoadVolumes().Select(v => tray.Vaults.Single(k => k.LocalPath() == v.LocalPath())));
		Assert.False(photos.IsMounted);
		Assert.True(Get<Panel>(tray.MainWindow, "MainPanel").Visible);

		Assert.Equal(new[] { LocalizedResources.GetText166() }, Answering(switchMode.PerformClick, Press(0)));
		Assert.True(VolumeRegistry.GetAdvancedMode());
		Assert.True(Get<Panel>(tray.MainWindow, "MainPanelScrollbar").Visible);

		bool about = false;
		Answering(Get<ToolStripButton>(tray.MainWindow, "menuItemAbout").PerformClick, f => { about = f is AboutBox; f.Close(); });
		Assert.True(about);
	}

	[Fact]
	public void AnsweringNoKeepsAdvancedModeAndEveryVault()
	{
		TrayController tray = Start(true, NewVault("Docs", "X:"), NewVault("Photos", "Y:"));
		tray.ShowMainItem.PerformClick();
		// Button 1 is No.
		Answering(Get<ToolStripButton>(tray.MainWindow, "menuItemLang").PerformClick, Press(1));
		Assert.True(VolumeRegistry.GetAdvancedMode());
		Assert.Equal(2, tray.Vaults.Count);
		Assert.Equal(2, VolumeRegistry.LoadVolumes().Count);
	}

	[Fact]
	public void PreferencesSaveUpdateCheckDotFilesAndLanguageOnOkOnlyAndLinkLocalAtOnce()
	{
		TrayController tray = Start(true, NewVault("Docs", "X:"));
		tray.ShowMainItem.PerformClick();
		// Link-local is read first because its handler toggles it at once, before OK or Cancel.
		bool linkLocal = VolumeManager.IsLinkLocal();
		Action<Form> change = prefs =>
		{
			Get<CheckBox>(prefs, "checkForUpdatesCheckBox").Checked = true;
			Get<CheckBox>(prefs, "hideDotResourcesCheckBox").Checked = true;
			// The language list is a hidden string; two cultures stand in for it.
			ComboBox languages = Get<ComboBox>(prefs, "languageComboBox");
			languages.DataSource = new List<CultureInfo> { CultureInfo.GetCultureInfo("de-DE"), CultureInfo.GetCultureInfo("fr-FR") };
			languages.SelectedIndex = 1;
		};
		ToolStripButton properties = Get<ToolStripButton>(tray.MainWindow, "driveListControlProperties");

		Answering(properties.PerformClick, prefs =>
		{
			change(prefs);
			Call(prefs, "linkLocal_MouseDown", null, null);
			Get<Button>(prefs, "cancelButton").PerformClick();
		});
		// Reload reads only what was saved, so after Cancel the settings are unchanged while
		// link-local has flipped.
		Settings.Default.Reload();
		Assert.Equal(new object[] { false, false, "", !linkLocal }, new object[] { Settings.Default.checkForUpdates, Settings.Default.hideDotResources, Settings.Default.lang, VolumeManager.IsLinkLocal() });

		// A language picked from the list brings the restart notice.
		Assert.Equal(new[] { LocalizedResources.GetText157() }, Answering(properties.PerformClick, prefs =>
		{
			change(prefs);
			// A language counts as picked only through this handler. OK then saves, and a restart
			// notice follows.
			Call(prefs, "languageComboBox_MouseClick", null, null);
			Get<Button>(prefs, "okButton").PerformClick();
		}, Press(0)));
		Settings.Default.Reload();
		Assert.Equal(new object[] { true, true, "fr-FR" }, new object[] { Settings.Default.checkForUpdates, Settings.Default.hideDotResources, Settings.Default.lang });
		// This toggles link-local back to its state before the test.
		VolumeManager.ToggleLinkLocal();
	}

	static string VolumeList()
	{
		// The list is kept compressed. While the app password is on, the decompressed text is what
		// StringProtector decrypts.
		return CryptoHelper.DecompressString(Settings.Default.volumes);
	}

	// PasswordForm2 as the app-password dialog: a new password (turning it on) or old and new.
	static Action<Form> NewPassword(string password)
	{
		return form =>
		{
			Get<PasswordSetter>(form, "passwordSetter").NewPassword = password;
			Get<Button>(form, "buttonOK").PerformClick();
		};
	}

	static void ChangePassword(Form form, string old, string password)
	{
		// The changer's text boxes in control order are the old password, the new one and its
		// repeat.
		TextBox[] boxes = Get<PasswordChanger>(form, "passwordChanger").Controls.OfType<TextBox>().ToArray();
		boxes[0].Text = old;
		boxes[1].Text = boxes[2].Text = password;
		Get<Button>(form, "buttonOK").PerformClick();
	}

	static void Login(Form login, string password)
	{
		Get<TextBox>(login, "passwordTextBox").Text = password;
		login.AcceptButton.PerformClick();
	}

	[Fact]
	public void AppPasswordIsTurnedOnChangedWithTheOldOneAndTurnedOffAfterTheLogin()
	{
		Start(false, NewVault("Docs", "X:"));
		string plain = VolumeList();
		PreferencesForm prefs = new PreferencesForm();
		prefs.Show();
		Button change = Get<Button>(prefs, "passwordChangeButton");
		// The change button stays disabled while no app password is set.
		Assert.False(change.Enabled);

		Answering(() => Call(prefs, "passwordEnabled_MouseDown", null, null), NewPassword("one"));
		Assert.True(Settings.Default.apw && change.Enabled);
		// Turning on the app password encrypts the saved list with it.
		Assert.Equal(plain, new StringProtector("one").Decrypt(VolumeList()));
		// The password-change form takes the app password as the old one, no fixed word.
		CheckPass old = Get<PasswordChanger>(new PasswordChangeForm(), "_passwordChanger1").Check;
		Assert.True(old("one") && !old("rostock"));
		// As at the next start: the list opens only after the login.
		typeof(VolumeRegistry).GetField("passwordProvider", Members).SetValue(null, null);
		Assert.Empty(VolumeRegistry.LoadVolumes());
		Answering(() => new LoginDialog().ShowDialog(), login => Login(login, "one"));
		Assert.Single(VolumeRegistry.LoadVolumes());

		bool refused = false;
		Answering(change.PerformClick, form =>
		{
			ChangePassword(form, "wrong", "two");
			// A wrong old password keeps the form open and shows labelError, before the right one
			// is entered.
			refused = form.Visible && Get<Label>(form, "labelError").Visible;
			ChangePassword(form, "one", "two");
		});
		Assert.True(refused);
		Assert.Equal(plain, new StringProtector("two").Decrypt(VolumeList()));

		// Turning it off asks for it first; Cancel leaves it on.
		Answering(() => Call(prefs, "passwordEnabled_MouseDown", null, null), login => login.CancelButton.PerformClick());
		Assert.True(Settings.Default.apw);
		Answering(() => Call(prefs, "passwordEnabled_MouseDown", null, null), login => Login(login, "two"));
		// Turning the password off clears apw and disables the change button.
		Assert.False(Settings.Default.apw || change.Enabled);
		// The list is stored unencrypted again.
		Assert.Equal(plain, VolumeList());
	}

	[Fact]
	public void NextStartAppliesTheLanguageAsksForTheAppPasswordRefusesAWrongOneAndCancelLeaves()
	{
		// The first run turns the app password on and picks a language, as Preferences does.
		string home = TestSupport.NewFolder();
		// This reuses StartTests' private static Run, which Members can reach.
		MethodInfo run = typeof(StartTests).GetMethod("Run", Members);
		Assert.Contains("tray-up", ((Tuple<int, string, string>)run.Invoke(null, new object[] { home, "password" })).Item2);

		Tuple<int, string, string> next = (Tuple<int, string, string>)run.Invoke(null, new object[] { home, "login" });
		Assert.Contains("login culture=fr-FR", next.Item2);
		Assert.Contains("refused " + LocalizedResources.GetText146(), next.Item2);
		Assert.Contains("main-returned tray=False", next.Item2);
		// After a cancelled login, "Starting RenteVia" never reaches stderr.
		Assert.DoesNotContain("Starting RenteVia", next.Item3);
	}
}
