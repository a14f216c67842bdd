using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RenteVia.Properties;
using Xunit;

// The licence and what rests on it: the serial-number form, the unregistered limits, the reminders,
// the update check, and the messages of the shell integration.
public class LicenceTests
{
	static object Call(object target, string name, params object[] args)
	{
		try
		{
			return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			throw e.InnerException;
		}
	}

	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
	}

	static string Text(int key)
	{
		return (string)typeof(LocalizedResources).GetMethod("GetText" + key).Invoke(null, null);
	}

	static void Click(Form form, string button)
	{
		form.BeginInvoke(new Action(() => Field<Button>(form, button).PerformClick()));
	}

	/// <summary>
	/// Runs the action while a timer answers the windows it opens, as a user would: message boxes
	/// with their last button (OK, or No), other new windows through `answer`. Returns what was seen: a
	/// message box's text, a balloon's text, or a window's type name.
	/// </summary>
	static List<string> Answer(Action action, Action<Form> answer = null)
	{
		List<string> seen = new List<string>();
		HashSet<Form> answered = new HashSet<Form>(Application.OpenForms.Cast<Form>());
		Func<Form, bool> isBalloon = f => f.GetType().Name == "BalloonWindow";
		Application.OpenForms.Cast<Form>().Where(isBalloon).ToList().ForEach(f => f.Close());
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += (s, e) =>
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !isBalloon(f) && !answered.Contains(f)).ToList())
			{
				answered.Add(form);
				if (form.GetType().Name.Contains("MessageBox"))
				{
					seen.Add(Field<string>(form, "msgbox_text"));
					form.BeginInvoke(new Action(() => form.Controls.OfType<Button>().Last().PerformClick()));
				}
				else
				{
					seen.Add(form.GetType().Name);
					(answer ?? (f => f.BeginInvoke(new Action(f.Close))))(form);
				}
			}
		};
		timer.Start();
		try
		{
			action();
		}
		finally
		{
			timer.Dispose();
		}
		foreach (Form balloon in Application.OpenForms.Cast<Form>().Where(isBalloon).ToList())
		{
			seen.Add("balloon " + balloon.Text);
			balloon.Close();
		}
		return seen;
	}

	/// <summary>
	/// A fresh program state (settings reset, no reminders due, no update check) with a tray icon.
	/// </summary>
	static TrayController Reset()
	{
		TrayController tray = TestSupport.ResetProgram();
		tray.TrayIcon = new NotifyIcon();
		Settings.Default.checkForUpdates = false;
		Program.IsFirstRun = false;
		return tray;
	}

	/// <summary>
	/// A new vault in its own folder, with its key file written, added to the tray's list.
	/// </summary>
	static CryptoMount AddVault(TrayController tray, string drive, bool encryptNames)
	{
		CryptoMount mount = TestSupport.NewVault(drive, encryptNames);
		tray.Vaults.Add(mount);
		return mount;
	}

	/// <summary>
	/// Runs the action with the log (stdout and stderr) caught, and returns it.
	/// </summary>
	static string Log(Action action)
	{
		TextWriter output = Console.Out, error = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Console.SetError(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(output);
			Console.SetError(error);
		}
		return log.ToString();
	}

	// --- Licence ---

	[Fact]
	public void LicenceItemOpensTheSerialFormWhichRefusesASerialThatDoesNotVerify()
	{
		TrayController tray = Reset();
		bool stayed = false;
		List<string> seen = Answer(() => Call(tray.MainWindow, "licenceClick", null, EventArgs.Empty), form =>
		{
			Field<RadioButton>(form, "secondRadioButton").Checked = true;
			Field<TextBox>(form, "serialTextBox").Text = "AAAA";
			form.BeginInvoke(new Action(() =>
			{
				Field<Button>(form, "saveButton").PerformClick();
				stayed = form.Visible;
				Field<Button>(form, "cancelButton").PerformClick();
			}));
		});
		Assert.Equal(new[] { "SerialNumberForm", Text(145) }, seen);
		Assert.True(stayed);
		Assert.False(tray.IsRegistered());
		Assert.Equal("", Settings.Default.serialNumber);
	}

	[Theory]
	[InlineData(0, "AAAA", 133)]
	[InlineData(1, "  ", 138)]
	public void SerialFormRefusesNoLicenceChoiceAnEmptySerialAndOneThatDoesNotDecode(int choice, string serial, int message)
	{
		TrayController tray = Reset();
		using (SerialNumberForm form = new SerialNumberForm())
		{
			form.Show();
			Field<RadioButton>(form, "firstRadioButton").Checked = choice == 1;
			Field<RadioButton>(form, "secondRadioButton").Checked = choice == 2;
			Field<TextBox>(form, "serialTextBox").Text = serial;
			Assert.Equal(new[] { Text(message) }, Answer(() => Field<Button>(form, "saveButton").PerformClick()));
			Assert.True(form.Visible);
		}
		Assert.False(tray.IsRegistered());
		Assert.Equal("", Settings.Default.serialNumber);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void UnregisteredOnlyOneVaultMayBeAddedOrImportedAndNamesStayPlainInTheWizard(bool registered)
	{
		TrayController tray = Reset();
		AddVault(tray, "X:", false);
		tray.SetRegistered(registered);
		MainForm main = tray.MainWindow;
		string[] refused = { "balloon " + StringTable.GetString(-231600887) + Text(193) };
		Assert.Equal(registered ? new[] { "MainForm2" } : refused, Answer(() => Call(main, "btnAddClick", null, EventArgs.Empty)));
		Assert.Equal(registered ? new[] { "MainForm2" } : new[] { "balloon " + Text(192) }, Answer(() => Call(main, "importClick", null, EventArgs.Empty)));
		Assert.Single(tray.Vaults);

		// The wizard's name-encryption box starts on only when registered, and can't be ticked otherwise.
		using (MainForm2 wizard = new MainForm2())
		{
			CheckBox names = Field<CheckBox>(wizard, "defaultModeCheckBox");
			Assert.Equal(registered, names.Checked);
			names.Checked = true;
			Assert.Equal(registered ? new string[0] : new[] { Text(190) }, Answer(() => Call(wizard, "OnDefaultModeClick", names, EventArgs.Empty)));
			Assert.Equal(registered, names.Checked);
		}

		// The licence item is offered only while unregistered.
		main.RefreshLayout();
		Assert.Equal(!registered, Field<ToolStrip>(main, "menuStrip").Items.Contains(Field<ToolStripItem>(main, "menuItemInformation")));
		tray.SetRegistered(false);
	}

	[Theory]
	[InlineData(false, false, "balloon ", 191)]
	[InlineData(false, true, "", 164)]
	[InlineData(true, false, "", 165)]
	public void UnregisteredNameEncryptionMayBeTurnedOffButNotOn(bool registered, bool encryptNames, string kind, int message)
	{
		TrayController tray = Reset();
		CryptoMount vault = AddVault(tray, "X:", encryptNames);
		tray.SetRegistered(registered);
		// The question (if asked) is answered No, so nothing is converted.
		Assert.Equal(new[] { kind + Text(message) }, Answer(() => Call(tray.MainWindow, "toggleNameEncryptionClick", null, EventArgs.Empty)));
		Assert.Equal(encryptNames, vault.Volume().IsDefaultMode());
		tray.SetRegistered(false);
	}

	// --- Reminders ---

	static DateTime Ago(int days)
	{
		return days < 0 ? DateTime.MinValue : DateTime.Now.AddDays(-days);
	}

	static void AnswerReminder(Form form)
	{
		if (form is ExitDialog)
		{
			Field<RadioButton>(form, "radioButtonExit").Checked = true;
		}
		Click(form, "buttonOK");
	}

	[Fact]
	public void UnregisteredStartShowsThePersonalReminderWhenItsTimeHasComeAndStampsIt()
	{
		TrayController tray = Reset();
		Settings.Default.advancedMode = true;
		Settings.Default.nagFreeDate = Ago(10);
		List<string> seen = Answer(tray.Initialize, AnswerReminder);
		Assert.Equal(new[] { "MessageForm" }, seen);
		Assert.Equal(1, Settings.Default.nagFreeCount);
		Assert.True(Settings.Default.nagFreeDate > DateTime.Now.AddMinutes(-1));
		tray.TrayIcon.Dispose();
	}

	/// <summary>
	/// Days back of -1: never set. Personal interval 9 days per reminder shown (up to 45), business
	/// one month per reminder shown (up to 4); only one reminder per start, the personal one first.
	/// </summary>
	[Theory]
	[InlineData("first run", 0, 100, 0, 100, "")]
	[InlineData("registered", 0, 100, 0, 100, "")]
	[InlineData("", 0, -1, 0, -1, "")]
	[InlineData("", 0, 8, 0, 20, "")]
	[InlineData("", 0, 8, 0, 32, "ExitDialog")]
	public void RemindersComeAfterTheirIntervalsOnlyWhileUnregisteredAndNotOnTheFirstRun(string state, int freeCount, int freeDays, int businessCount, int businessDays, string shown)
	{
		TrayController tray = Reset();
		Program.IsFirstRun = state == "first run";
		tray.SetRegistered(state == "registered");
		Settings.Default.nagFreeCount = freeCount;
		Settings.Default.nagFreeDate = Ago(freeDays);
		Settings.Default.nagBusinessCount = businessCount;
		Settings.Default.nagBusinessDate = Ago(businessDays);
		DateTime start = DateTime.Now;

		Assert.Equal(shown == "" ? new string[0] : new[] { shown }, Answer(() => Call(tray, "ShowNagScreens"), AnswerReminder));

		bool free = shown == "MessageForm", business = shown == "ExitDialog";
		bool running = state == "";
		Assert.Equal(freeCount + (free ? 1 : 0), Settings.Default.nagFreeCount);
		Assert.Equal(businessCount + (business ? 1 : 0), Settings.Default.nagBusinessCount);
		Assert.Equal(free || running && freeDays < 0, Settings.Default.nagFreeDate >= start);
		Assert.Equal(business || running && !free && businessDays < 0, Settings.Default.nagBusinessDate >= start);
		Program.IsFirstRun = false;
		tray.SetRegistered(false);
	}

	[Fact]
	public void BusinessReminderAsksForAChoiceAndOffersTheFeedbackPage()
	{
		Reset();
		// OK with no choice is refused (under Mono the refusal comes twice); feedback asks first (answered No).
		List<string> seen = Answer(() => new ExitDialog().ShowDialog(), form =>
		{
			form.BeginInvoke(new Action(() =>
			{
				Field<Button>(form, "buttonOK").PerformClick();
				Field<RadioButton>(form, "radioButtonFeedback").Checked = true;
				Field<Button>(form, "buttonOK").PerformClick();
			}));
		});
		Assert.Equal(new[] { "ExitDialog", Text(137), Text(122) }, seen.Distinct());
	}

	// --- Update check ---

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void UpdateCheckBuildsItsReportAndStopsAtTheHiddenAddress(bool registered)
	{
		TrayController tray = Reset();
		if (registered)
		{
			AddVault(tray, "X:", false);
			tray.SetRegistered(true);
		}
		string log = Log(tray.CheckForUpdates);
		// The report (version, system, computer, vault and serial hashes) is built; the address is
		// a hidden resource, which is no address here, so the request is never made.
		Assert.Single(Regex.Matches(log, "CheckForUpdates").Cast<Match>());
		Assert.Matches(@"System\.UriFormatException.*\n(  at .*\n)*  at System\.Uri\.\.ctor .*\n  at TrayController\.CheckForUpdates", log);
		tray.SetRegistered(false);
	}

	// --- Shell integration ---

	static string Send(MainForm form, string command, IntPtr? window = null)
	{
		NativeMethods.CopyDataStruct data = new NativeMethods.CopyDataStruct { lpData = Marshal.StringToHGlobalAuto(command) };
		IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(data));
		try
		{
			Marshal.StructureToPtr(data, pointer, false);
			object[] args = { Message.Create(window ?? form.Handle, 0x004A, IntPtr.Zero, pointer) };
			return Log(() => Call(form, "WndProc", args));
		}
		finally
		{
			Marshal.FreeHGlobal(data.lpData);
			Marshal.FreeHGlobal(pointer);
		}
	}

	static readonly string ListFile = Path.Combine(Path.GetTempPath(), "cryptprovider.RenteViaInstance0.tmp");

	[Fact]
	public void ShellAsksForTheVaultListAndOpensAPathInItsVault()
	{
		TrayController tray = Reset();
		CryptoMount vault = AddVault(tray, "X:", true);
		AddVault(tray, "Y:", false);
		Settings.Default.lang = "de";
		string suffix = StringTable.GetString(-231599247);

		Assert.Equal("", Send(tray.MainWindow, "getProviderList"));
		Assert.Equal("X:" + suffix + "#Y:" + suffix + "#de", File.ReadAllText(ListFile));
		File.Delete(ListFile);

		string folder = Path.Combine(vault.LocalPath(), vault.ActiveCryptor.EncryptName("docs"));
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, vault.ActiveCryptor.EncryptName("a.txt")), "a");
		// The path resolves in its vault; the explorer that would show it can't start here.
		string log = Send(tray.MainWindow, @"action|x:\docs\a.txt");
		Assert.Contains("System.Diagnostics.Process.Start", log);
		Assert.DoesNotContain("CryptoMount.", log);
	}

	[Theory]
	[InlineData(@"action|x:\docs\missing.txt", "CryptoMount.ResolvePath")]
	[InlineData(@"action|q:\docs\a.txt", "CryptoMount.FindByName")]
	[InlineData("action", "System.IndexOutOfRangeException")]
	[InlineData("bogus", "-231596001")]
	[InlineData("getProviderList", "System.InvalidOperationException")]
	[InlineData("getProviderList", "")]
	public void MalformedShellCommandsAreOnlyLogged(string command, string logged)
	{
		TrayController tray = Reset();
		File.Delete(ListFile);
		if (command.StartsWith("action"))
		{
			AddVault(tray, "X:", true);
		}
		// The last case is addressed to another window: it is not read at all.
		string log = Send(tray.MainWindow, command, logged == "" ? new IntPtr(1) : (IntPtr?)null);
		Assert.Equal(logged == "", log == "");
		Assert.Contains(logged, log);
		Assert.False(File.Exists(ListFile));
	}
}
