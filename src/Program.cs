/*
 * Starts the application. Main parses the command line, enforces a single running instance,
 * migrates and upgrades user settings, applies the saved UI culture, registers and initializes the
 * Callback File System driver, optionally asks for the app password, and then runs a message loop
 * with no main form behind a tray controller. Later steps read state that earlier steps set:
 * Options and the logging flags are set before any logging or console redirection takes place.
 * Shutdown is attached to both application exit and Windows session end; it releases what Main
 * acquired, with each step guarded on its own, and then ends the process.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using CallbackFS;
using Microsoft.Win32;
using RenteVia.Properties;
using System.Reflection;
using System.Diagnostics;
using System.Linq;
using System.Configuration;

internal sealed partial class Program
{
	/// <summary>
	/// A mutable struct held in a static field, so assignments such as Options.Debug = true change
	/// this stored value in place.
	/// </summary>
	public static StartupOptions Options = new StartupOptions(true);
	public static TrayController MainContext = null;
	public static Mutex SingleInstanceMutex = null;

	public static StartupMode RunMode = StartupMode.Default;
	public static bool EnableLogging = false;
	static bool redirectConsole = false;
	static StreamWriter consoleWriter = null;
	public static bool IsFirstRun = false;

	/// <summary>
	/// Module selector passed to GetModuleStatus when the driver status is queried.
	/// </summary>
	const uint DriverModule = 2;

	/// <summary>
	/// Values of the Windows SERVICE_STATUS current-state field, mapped to text in LogDriverStatus.
	/// </summary>
	const int ServiceStopped = 1;
	const int ServiceStartPending = 2;
	const int ServiceStopPending = 3;
	const int ServiceRunning = 4;
	const int ServiceContinuePending = 5;
	const int ServicePausePending = 6;
	const int ServicePaused = 7;

	public Program()
	{
	}

	[STAThread]
	static void Main(string[] args)
	{
		try
		{
			try
			{
				// Bad arguments, a missing value after an option, and the help request all arrive
				// here as exceptions; the message is shown and the process exits with code 0.
				ParseArguments(args);
			}
			catch (Exception ee)
			{
				MessageBox.Show(ee.Message);
				Environment.Exit(0);
			}

			// Debug mode turns on logging and also sends console output to a file on the desktop.
			if (Options.Debug)
			{
				EnableLogging = true;
				redirectConsole = true;
			}

			// A second instance calls AppHelper.ShowRunningInstance and exits before it touches
			// any settings or the driver.
			if (!TryAcquireSingleInstance())
			{
				AppHelper.ShowRunningInstance();
				Environment.Exit(0);
			}

			try
			{
				// A failed migration, for example a copy onto an existing file, is logged and
				// startup continues.
				MigrateSettings();
			}
			catch (Exception ee)
			{
				AppHelper.LogError(ee.Message);
			}

			try
			{
				var filepath = AppHelper.GetAppSetting("configPath");

				// The updateRequired flag makes Upgrade run once, pulling values forward from an
				// earlier settings store, and is then cleared and saved.
				if (RenteVia.Properties.Settings.Default.updateRequired)
				{
					RenteVia.Properties.Settings.Default.Upgrade();
					RenteVia.Properties.Settings.Default.updateRequired = false;
					RenteVia.Properties.Settings.Default.Save();
				}

				if (string.IsNullOrEmpty(filepath))
				{
					var oldconfig = AppHelper.GetAppSetting("oldConfigPath");
					filepath = AppHelper.GetAppSetting("configPath");

					if (!string.IsNullOrEmpty(oldconfig) && !string.IsNullOrEmpty(filepath))
					{
						// Copies the older config file over the current one, then reloads so the
						// in-memory settings match the copied file.
						File.Copy(oldconfig, filepath, true);
						Settings.Default.Reload();
					}
				}
			}
			catch (Exception ee)
			{
				AppHelper.LogError(ee.ToString());
			}

			if (redirectConsole)
			{
				try
				{
					// AutoFlush is set so that every write reaches console.txt at once; any
					// failure here is ignored, and output then stays on the normal console.
					consoleWriter = new StreamWriter(new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\console.txt", FileMode.Create, FileAccess.Write));
					consoleWriter.AutoFlush = true;
					Console.SetOut(consoleWriter);
					Console.SetError(consoleWriter);
				}
				catch (Exception)
				{
				}
			}

			if (EnableLogging)
			{
				AppHelper.LogError("Operating System: " + Environment.OSVersion.VersionString);
				AppHelper.LogError("Callback File System: " + AppHelper.GetDriverVersion().ToString());
				AppHelper.LogError("RenteVia.exe: " + System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion + StringTable.GetString(-231593802));
				LogDriverStatus();
			}

			try
			{
				// An unset firstRunDate still holds DateTime.MinValue; the first launch stamps it
				// and sets IsFirstRun.
				if (Settings.Default.firstRunDate == DateTime.MinValue)
				{
					IsFirstRun = true;
					Settings.Default.firstRunDate = DateTime.Now;
					Settings.Default.Save();
				}
			}
			catch (Exception ee)
			{
				AppHelper.LogError(ee.ToString());

				// If the check or the save throws, the date is stamped again, but IsFirstRun stays
				// false.
				Settings.Default.firstRunDate = DateTime.Now;
				Settings.Default.Save();
			}

			if (!string.IsNullOrEmpty(Settings.Default.lang))
			{
				try
				{
					Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(Settings.Default.lang);
					Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(Settings.Default.lang);
				}
				catch (Exception)
				{
					try
					{
						// A retry with a region built from the language itself, so "de" becomes
						// "de-DE"; if that also fails, the thread keeps its default culture.
						var loc = Settings.Default.lang + "-" + Settings.Default.lang.ToUpper();

						Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(loc);
						Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(loc);
					}
					catch (Exception)
					{
					}
				}
			}

			var key = "YOUR_CBFS_REGISTRATION_KEY";
			// The registration key has to be set before Initialize is called below; a failed
			// Initialize is logged and startup continues.
			CallbackFS.CallbackFileSystem.SetRegistrationKey(key);

			try
			{
				//Initialize driver
				CallbackFS.CallbackFileSystem.Initialize(StringTable.GetString(-231591991));
				AppHelper.LogError("- Driver begin");
			}
			catch (Exception ee)
			{
				AppHelper.LogError(StringTable.GetString(-231592179));
				AppHelper.LogError(ee.ToString());
			}

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// Both exit paths go to Shutdown, which unmounts vaults and releases the instance
			// mutex.
			Application.ApplicationExit += new EventHandler(Shutdown);
			Microsoft.Win32.SystemEvents.SessionEnding += new SessionEndingEventHandler(OnSessionEnding);

			if (RenteVia.Properties.Settings.Default.apw)
			{
				LoginDialog login = new LoginDialog();
				DialogResult pwResult = login.ShowDialog();

				// Cancelling the login ends Main without ever starting the message loop.
				if (pwResult.Equals(DialogResult.Cancel))
				{
					return;
				}
			}

			AppHelper.LogInfo("Starting RenteVia...");
			MainContext = new TrayController();
			MainContext.Initialize();
			// Runs with no form, so the loop keeps going until Application.Exit is called; exit
			// then goes through Shutdown.
			Application.Run();
		}
		catch (Exception ee)
		{
			// An ArgumentException with the "Parameter is not valid" message gets a dedicated
			// error dialog; any other exception is shown as a plain message box and logged.
			if (ee is ArgumentException && ee.Message.StartsWith("Parameter is not valid"))
			{
				Application.EnableVisualStyles();

				ErrorDialog.Show(LocalizedResources.GetText159(), LocalizedResources.GetText158(), string.Empty, LocalizedResources.GetImage17(), StringTable.GetString(-231592121));
			}
			else
			{
				MessageBox.Show(ee.Message);
				AppHelper.LogError(ee.ToString());
			}
		}
	}

	/// <summary>
	/// Moves settings into the current user.config location. If the legacy file is present, it is
	/// copied over, deleted, and its folder is removed when empty. If not, and there is no current
	/// file either, the newest user.config found under user_* folders three levels above the
	/// current path is copied in. In that branch Upgrade and Save run even when nothing was found.
	/// </summary>
	static void MigrateSettings()
	{
		string userAppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.GetString(-231592294));
		string oldSettingsFilePath = Path.Combine(userAppDataPath, "setup.exe_Url_0kb1dmtbighe0jndjbubfxng44crd2e1");
		string settingsFilePath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;

		if (File.Exists(oldSettingsFilePath))
		{
			// Migrate old user.config file, delete old RenteVia folder
			Directory.CreateDirectory(Path.GetDirectoryName(settingsFilePath));

			// File.Copy without overwrite throws if a settings file already exists at the
			// destination; the exception goes to Main, which logs it.
			File.Copy(oldSettingsFilePath, settingsFilePath);
			File.Delete(oldSettingsFilePath);

			if (!Directory.GetFileSystemEntries(Path.GetDirectoryName(oldSettingsFilePath)).Any())
			{
				Directory.Delete(Path.GetDirectoryName(oldSettingsFilePath));
			}
		}
		else
		{
			// No old user.config, can be deleted by user, check for new file
			DirectoryInfo appDataParentDir = new DirectoryInfo(settingsFilePath).Parent.Parent.Parent;

			if (File.Exists(settingsFilePath))
			{
				return;
			}

			FileInfo lastestSettingsFile = null;
			// Searches every user_* folder at any depth and keeps the user.config with the latest
			// LastWriteTime.
			foreach (DirectoryInfo userDirectory in appDataParentDir.GetDirectories("user_*", SearchOption.AllDirectories))
			{
				foreach (FileInfo fileInfo in userDirectory.GetFiles("user.config", SearchOption.AllDirectories))
				{
					if (lastestSettingsFile == null || fileInfo.LastWriteTime > lastestSettingsFile.LastWriteTime)
					{
						lastestSettingsFile = fileInfo;
					}
				}
			}

			if (lastestSettingsFile != null)
			{
				// Don't copy if it's the same file
				if (settingsFilePath != lastestSettingsFile.FullName)
				{
					// Copy the config file to the new location
					string directory = Path.GetDirectoryName(settingsFilePath);
					if (!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}

					File.Copy(lastestSettingsFile.FullName, settingsFilePath);
				}
			}

			Settings.Default.Upgrade();
			Settings.Default.Save();
		}
	}

	static void LogDriverStatus()
	{
		SERVICE_STATUS svcStatus = new SERVICE_STATUS();
		bool installed = false;
		int controlVersion = 0;
		int driverVersion = 0;

		// GetModuleStatus fills in whether the driver is installed, its packed versions and the
		// service state.
		CallbackFS.CallbackFileSystem.GetModuleStatus(StringTable.GetString(-231591991), DriverModule, ref installed, ref controlVersion, ref driverVersion, ref svcStatus);

		if (installed)
		{
			string svcState;

			switch (svcStatus.currentState)
			{
				case ServiceRunning:
					svcState = "Started";
					break;
				case ServiceStartPending:
					svcState = "Start pending";
					break;
				case ServiceStopPending:
					svcState = "Stop pending";
					break;
				case ServiceStopped:
					svcState = "Stopped";
					break;
				case ServicePaused:
					svcState = "Paused";
					break;
				case ServicePausePending:
					svcState = "Pause pending";
					break;
				case ServiceContinuePending:
					svcState = "Continue pending";
					break;
				default:
					svcState = "(Unknown)";
					break;
			}

			// Each version int holds the major number in the high 16 bits and the minor number in
			// the low 16 bits, so 0x00060002 is logged as "6 v 2".
			AppHelper.LogError(string.Format("CBFS driver is loaded; (control: {0} v {1}, driver: v {2} v {3}, svc state: {4})",
				(controlVersion >> 16), (controlVersion & 65535), (driverVersion >> 16), (driverVersion & 65535), svcState));
		}
		else
		{
			AppHelper.LogError("CBFS driver is not loaded");
		}
	}

	static void ParseArguments(string[] args)
	{
		if (args.Length > 0)
		{
			// Options that take a value read the next argument through ++j; when that argument is
			// missing, the index error reaches Main, which shows it and exits.
			for (int j = 0; j < args.Length; j++)
			{
				string arg = args[j];

				if (arg == StringTable.GetString(-231592490))
				{
					Options.Debug = true;
				}
				else if (arg == StringTable.GetString(-231592477))
				{
					Options.ShowHelp = true;
				}
				else if (arg == StringTable.GetString(-231592464))
				{
					Options.LocalPath = args[++j];
				}
				else if (arg == StringTable.GetString(-231592691))
				{
					Options.InstallPath = args[++j];
				}
				else if (arg == StringTable.GetString(-231592675))
				{
					Options.Minimized = true;
				}
				else if (arg == StringTable.GetString(-231592661))
				{
					Options.NoUpdate = true;
				}
				else if (arg == StringTable.GetString(-231592643))
				{
					Options.Portable = true;
				}
				else if (arg == StringTable.GetString(-231592626))
				{
					Options.Silent = true;
					RunMode = StartupMode.Silent;
				}
				else if (arg == StringTable.GetString(-231592613))
				{
					Options.ForceElevated = true;
				}
				else if (arg == StringTable.GetString(-231592596))
				{
					Options.SkipFirstRun = true;
				}
				else if (arg == StringTable.GetString(-231592582))
				{
					Options.DisableLogging = true;
				}
				else if (arg == StringTable.GetString(-231592818))
				{
					// Convert.ToInt32 throws on text that is not a number, and that also ends
					// startup through Main's handler.
					Options.MountTimeout = Convert.ToInt32(args[++j]);
				}
				else if (arg == StringTable.GetString(-231592803))
				{
					Options.DriveLetter = args[++j];
				}
				else if (arg == StringTable.GetString(-231592791))
				{
					Options.LanguageCode = args[++j];
					// Rejects a language code unless it is exactly two characters long and ends
					// with the expected suffix.
					if (Options.LanguageCode.Length != 2 || !Options.LanguageCode.EndsWith(StringTable.GetString(-231598888)))
					{
						throw new Exception(LocalizedResources.GetText58());
					}
				}
				else if (arg == StringTable.GetString(-231592773))
				{
					Options.ConfigFile = args[++j];
				}
				else if (arg == StringTable.GetString(-231592759))
				{
					Options.Verbose = true;
				}
				else if (arg == StringTable.GetString(-231592763))
				{
					Options.Quiet = true;
				}
				else
				{
					// Any argument that is not recognized stops parsing, and the formatted message
					// names it.
					throw new Exception(string.Format(LocalizedResources.GetText60(), args[j]));
				}
			}

			// Help is reported only after every argument has been parsed, as an exception whose
			// message is the help text.
			if (Options.ShowHelp)
			{
				throw new Exception(LocalizedResources.GetText59());
			}
		}
	}

	protected static void OnSessionEnding(object sender, Microsoft.Win32.SessionEndingEventArgs e)
	{
		AppHelper.LogError("Windows session ending...");
		Shutdown(sender, e);
	}

	/// <summary>
	/// Each release step has its own try block, so one failure, such as MainContext being null, is
	/// logged and the later steps still run. The steps in order: remove the tray icon, unmount
	/// mounted vaults, release and close the mutex, close the console file, detach the handlers,
	/// exit.
	/// </summary>
	protected static void Shutdown(object sender, System.EventArgs e)
	{
		AppHelper.LogError("App is now exiting...");

		try
		{
			MainContext.TrayIcon.Dispose();
		}
		catch (Exception ee)
		{
			AppHelper.LogError(ee.ToString());
		}

		try
		{
			foreach (CryptoMount volume in MainContext.Vaults)
			{
				if (volume.IsMounted)
				{
					volume.Unmount();
				}
			}
		}
		catch (Exception ee)
		{
			AppHelper.LogError(ee.ToString());
		}

		try
		{
			if (SingleInstanceMutex != null)
			{
				SingleInstanceMutex.ReleaseMutex();
				SingleInstanceMutex.Close();
			}
		}
		catch (Exception ee)
		{
			AppHelper.LogError(ee.ToString());
		}

		try
		{
			if (redirectConsole && consoleWriter != null)
			{
				consoleWriter.Close();
			}
		}
		catch (Exception ee)
		{
			AppHelper.LogError(ee.ToString());
		}

		try
		{
			Microsoft.Win32.SystemEvents.SessionEnding -= new SessionEndingEventHandler(OnSessionEnding);
			Application.ApplicationExit -= new EventHandler(Shutdown);
		}
		catch (Exception ee)
		{
			AppHelper.LogError(ee.ToString());
		}

		Environment.Exit(0);
	}

	/// <summary>
	/// Ends the process at once, without going through Shutdown.
	/// </summary>
	public static void OnCancelKeyPress(object sender, ConsoleCancelEventArgs e)
	{
		AppHelper.LogError("User aborted...");
		Environment.Exit(0);
	}

	/// <summary>
	/// The mutex is named after the entry assembly's full name; a zero timeout makes WaitOne return
	/// false right away when another process holds it.
	/// </summary>
	public static bool TryAcquireSingleInstance()
	{
		Assembly entryAssembly = Assembly.GetEntryAssembly();
		SingleInstanceMutex = new Mutex(false, entryAssembly.FullName);

		return SingleInstanceMutex.WaitOne(TimeSpan.Zero, false);
	}

	/// <summary>
	/// Startup switches filled in by ParseArguments; many fields have no matching switch there and
	/// keep their default values.
	/// </summary>
	public struct StartupOptions
	{
		public bool Debug;
		public bool ShowHelp;
		public string LocalPath;
		public string InstallPath;
		public bool Minimized;
		public bool NoUpdate;
		public bool Portable;
		public bool Silent;
		public bool ForceElevated;
		public bool SkipFirstRun;
		public bool DisableLogging;
		public int MountTimeout;
		public string DriveLetter;
		public string LanguageCode;
		public string ConfigFile;
		public bool Verbose;
		public bool Quiet;
		public bool DisableCache;
		public string VolumeName;
		public string Password;
		public string SetupAccount;
		public string SetupPassword;
		public bool ShowSetup;
		public bool UseSystemMount;
		public bool ForceRemovableMode;
		public bool ForceNetworkMode;
		public bool ForceFixedMode;
		public bool DisableNameEncryption;

		/// <summary>
		/// Every flag starts false and every string starts null; MountTimeout starts at 30000.
		/// </summary>
		public StartupOptions(bool defaultValues)
		{
			Debug = false;
			ShowHelp = false;
			LocalPath = null;
			InstallPath = null;
			Minimized = false;
			NoUpdate = false;
			Portable = false;
			Silent = false;
			ForceElevated = false;
			SkipFirstRun = false;
			DisableLogging = false;
			MountTimeout = 30000;
			DriveLetter = null;
			LanguageCode = null;
			ConfigFile = null;
			Verbose = false;
			Quiet = false;
			DisableCache = false;
			VolumeName = null;
			Password = null;
			SetupAccount = null;
			SetupPassword = null;
			ShowSetup = false;
			UseSystemMount = false;
			ForceRemovableMode = false;
			ForceNetworkMode = false;
			ForceFixedMode = false;
			DisableNameEncryption = false;
		}
	}

	/// <summary>
	/// Silent is set only by the silent switch in ParseArguments.
	/// </summary>
	public enum StartupMode
	{
		Default,
		Silent,
	}
}
