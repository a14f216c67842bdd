/*
 * Runs the notification-area icon of a desktop app that mounts password-protected volumes.
 * Initialize builds the tray menu, loads the saved vault list (migrating one legacy vault from old
 * settings), mounts vaults flagged for startup, may open the setup wizard, and then shows license
 * reminders. RebuildMenu regenerates menu items, icon and tooltip from Vaults, the advanced-mode
 * flag and the registration state; Initialize, the setup paths, MarkRegistered and the update
 * check call it after changing state. Registration is cached after the first serial check and can
 * be overwritten by MarkRegistered, SetRegistered or the update check, which runs on its own
 * thread, posts an XML report and acts on a signed reply. A small TabControl subclass at the end
 * swallows one window message unless it is switched to interactive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using System.Net;
using RenteVia.Properties;

/// <summary>
/// One instance owns the tray icon, its menu items and the vault list. The fixed menu items are
/// created once in Initialize and reused by every RebuildMenu pass.
/// </summary>
internal sealed class TrayController {

	#region Attributes

	/// <summary>
	/// Null until Initialize creates it. RebuildMenu dereferences it, so it must not run before the
	/// icon exists.
	/// </summary>
	public NotifyIcon TrayIcon;
	public MenuItem OpenItem;
	public MenuItem ShowMainItem;
	public MenuItem AboutItem;
	public MenuItem ExitItem;

	/// <summary>
	/// Ordered vault list, where index 0 is the current vault used by basic (non-advanced) mode.
	/// Initialize replaces the whole list with the one loaded from VolumeRegistry.
	/// </summary>
	public List<CryptoMount> Vaults = new List<CryptoMount>();
	/// <summary>
	/// Created when the controller is constructed. Initialize forces its window handle, but the
	/// form itself stays hidden.
	/// </summary>
	public MainForm MainWindow = new MainForm();
	/// <summary>
	/// While true, ShowMainWindow returns without doing anything.
	/// </summary>
	public bool IsLocked;
	/// <summary>
	/// Tri-state cache: null means not checked yet. IsRegistered fills it from the stored serial on
	/// first use.
	/// </summary>
	public bool? registrationState = null;
	/// <summary>
	/// The one BalloonTipClicked handler this class has attached, kept so it can be detached before
	/// another is attached.
	/// </summary>
	private EventHandler balloonClickHandler;

	public TrayController() {
	}

	/// <summary>
	/// Returns the first vault. When the list is empty it returns a fresh CryptoMount that is not
	/// added to Vaults, so callers still get an object whose IsMounted and LocalPath they can read.
	/// </summary>
	public CryptoMount CurrentVault() {
		if (Vaults.Count == 0) {
			return new CryptoMount();
		}
		return Vaults[0];
	}

	/// <summary>
	/// Setter overload: it appends when the list is empty and otherwise replaces index 0, so it
	/// only adds an entry when none existed.
	/// </summary>
	public void CurrentVault(CryptoMount vault) {
		if (Vaults.Count == 0) {
			Vaults.Add(vault);
		} else {
			Vaults[0] = vault;
		}
	}

	/// <summary>
	/// The serial is verified only on the first call. Afterwards the cached value is returned, even
	/// if the stored serial changes, until SetRegistered or MarkRegistered overwrites it.
	/// </summary>
	public bool IsRegistered() {
		if (!(registrationState.HasValue)) {
			registrationState = VerifySerialNumber(Settings.Default.serialNumber);
		}
		return registrationState.Value;
	}

	/// <summary>
	/// Overwrites the cache without touching the stored serial or the menu. Callers that need the
	/// tray text updated call RebuildMenu themselves, as CheckForUpdates does.
	/// </summary>
	public void SetRegistered(bool registered) {
		registrationState = registered;
	}

	#endregion

	/// <summary>
	/// Startup sequence. Any exception is logged with its stack trace and its message shown, and
	/// the finally block still rebuilds the menu for whatever state was reached.
	/// </summary>
	public void Initialize() {
        try {
            #pragma warning disable 168

			// Reading Handle forces the main form's window handle to be created now, even though
			// the form stays hidden; the value is not used.
			IntPtr handle = this.MainWindow.Handle;

            #pragma warning restore 168

			// Each label is a fixed string-table prefix followed by localized text. Click handlers
			// are attached only here, because RebuildMenu re-adds these same objects.
			this.OpenItem = new MenuItem(StringTable.GetString(-231594837) + LocalizedResources.GetText110());
			this.OpenItem.Click += new EventHandler(this.OnOpenClick);
			this.ShowMainItem = new MenuItem(StringTable.GetString(-231594837) + LocalizedResources.GetText114());
			this.ShowMainItem.Click += new EventHandler(this.ShowMainWindow);
			this.AboutItem = new MenuItem(StringTable.GetString(-231594837) + LocalizedResources.GetText100());
			this.AboutItem.Click += new EventHandler(this.OnAboutClick);
			this.ExitItem = new MenuItem(StringTable.GetString(-231594837) + LocalizedResources.GetText107());
			this.ExitItem.Click += new EventHandler(this.OnExitClick);

			// The ContextMenu starts empty. RebuildMenu fills it and does nothing while it is
			// null.
			this.TrayIcon = new NotifyIcon();
			this.TrayIcon.Icon = LocalizedResources.GetIcon3();
			this.TrayIcon.Text = LocalizedResources.GetText188();
			this.TrayIcon.Visible = true;
			this.TrayIcon.ContextMenu = new ContextMenu();

            this.TrayIcon.DoubleClick += new EventHandler(this.OnTrayDoubleClick);

			// This first rebuild runs while Vaults is still the empty initial list, so basic mode
			// shows the no-vault label until volumes are loaded below.
			RebuildMenu();

			if (Settings.Default.checkForUpdates) {
				// The update check sleeps and does network I/O, so it runs on its own thread and
				// does not delay startup.
				Thread serverCheck = new Thread(new ThreadStart(CheckForUpdates));
				serverCheck.Start();
			}

			AppHelper.LogInfo("RenteViaLoaded"); // do not translate

            // migrate old volumes to new volumes list structure
            this.Vaults = VolumeRegistry.LoadVolumes();
            // Migration runs only when the saved list is empty. One vault is built from the old
            // root and mount-point settings and saved as the new list.
            if (this.Vaults.Count == 0) {
                string oldRoot = Settings.Default.root;
                string oldMountPoint = Settings.Default.mountPoint;
                if (!(string.IsNullOrEmpty(oldRoot)) && !(string.IsNullOrEmpty(oldMountPoint))) {
                    CryptoMount legacyVault = new CryptoMount(oldRoot, oldMountPoint);
                    // The old checkKey setting becomes the vault's LocalPath.
                    legacyVault.VolumeName(Settings.Default.label);
                    legacyVault.LocalPath(Settings.Default.checkKey);
                    try {
                        // A passphrase that cannot be decoded is ignored, and the vault is still
                        // migrated without a password.
                        legacyVault.Password(CryptoHelper.DecodeSetting(Settings.Default.passphrase)); // this might have failed on older configurations where the passphrase was stored in encrypted form. not needed anymore
                    } catch (Exception) {
                    }
                    this.Vaults.Add(legacyVault);
                    VolumeRegistry.SaveVolumes(Vaults);
                }
                // These settings are nulled whenever the saved list was empty, including when no
                // legacy vault existed.
                Settings.Default.root = null;
                Settings.Default.mountPoint = null;
                Settings.Default.passphrase = null;
                Settings.Default.label = null;
            }

			// Second rebuild, so the menu now lists the loaded or migrated vaults.
			RebuildMenu();

			if (Vaults.Count == 0) {

				// With no vaults, setup account or password values passed in Program.Options are
				// reported with a message and then both are cleared.
				if (!String.IsNullOrEmpty(Program.Options.SetupAccount) || !String.IsNullOrEmpty(Program.Options.SetupPassword)) { // should be either emptied by "New..." (in Account Setup) or taken over if we start the first time

					MessageBox.Show(LocalizedResources.GetText175());
					
					Program.Options.SetupAccount = null;
					Program.Options.SetupPassword = null;
				}


			} else {
                // The whole list is registered first, then each vault individually inside the
                // loop.
                VaultRegistry.Register(this.Vaults);

				// open at startup: enable volumes marked with do_at_startup

                foreach (CryptoMount vault in this.Vaults) {
                    VaultRegistry.Register(vault);

                    // Each vault's mount is tried separately, so one failing vault does not stop
                    // the others from mounting at startup. rememberSettings is read as "mount at
                    // startup".
                    try {
					    if (vault.rememberSettings) {
						    vault.MountHidden();
					    }
                    } catch (Exception mountException) {
                        // The full exception goes to the log, but only its message is shown to the
                        // user.
                        AppHelper.LogError(mountException.ToString());
                        MessageBox.Show(mountException.Message);
                    }
				}
			}

			// show configuration screen if no volumes exist but accounts do and passphrase is not stored

			if (String.IsNullOrEmpty(Program.MainContext.CurrentVault().LocalPath()) && !VolumeRegistry.GetAdvancedMode()) {

                // start "reset windows explorer shell to clean state" process for next user login
                if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2) {
                    // Runs only when the OS reports version 6.2. A failure to start the helper
                    // process is logged, and setup continues.
                    try {
                        // The executable name comes from the string table, and the process starts
                        // with this assembly's directory as its working directory.
                        ProcessStartInfo startInfo = new ProcessStartInfo(StringTable.GetString(-231594804));
                        startInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        startInfo.Arguments = "--process windows_common --command windows_common.reset_explorer_shell_on_login --session " + LocalizedResources.GetText202() + " --logon_task ";
                        Process.Start(startInfo);
                    } catch (Exception startException) {
                        AppHelper.LogError(startException.ToString());
                    }
                }

                // Reached when the current vault (a fresh object when none exist) has an empty
                // LocalPath and advanced mode is off. The wizard opens modally at its first page
                // in basic mode.
                MainForm2 setupForm = new MainForm2();
				setupForm.StartPosition = FormStartPosition.CenterScreen;
				setupForm.ShowIcon = true;
				setupForm.ShowInTaskbar = true;
				setupForm.ReopenAsFirstPage();
				setupForm.SwitchToBasicMode();
				setupForm.ShowDialog();

				// ShowDialog blocks until the wizard closes, so this rebuild sees whatever the
				// wizard changed.
				RebuildMenu();
			}

            // Reminders run only after any modal wizard has closed.
            this.ShowNagScreens();

            // show setup screen for new user only

            if (Program.Options.ShowSetup) {
                // Null sender and args are fine here, because ShowMainWindow does not read them.
                this.ShowMainWindow(null, null);
            }
        } catch (Exception e) {
            AppHelper.LogError(e.ToString());
            MessageBox.Show(e.Message);
		} finally {
			// Runs even after an exception, so the tray reflects the partial state.
			this.RebuildMenu();
		}
	}

    /// <summary>
    /// Shows at most one of the first two reminders per call: the first, if due, returns before the
    /// second is checked, and the second returns before the directory check. Runs only for
    /// unregistered installs that are not on their first run, and exceptions are only logged.
    /// </summary>
    private void ShowNagScreens() {
        try {

            if (this.IsRegistered() == false && Program.IsFirstRun == false) {

                // nagging

                Random nagRandom = new Random();

                // nagFreeDate starts as DateTime.MinValue. On the first check it is set to now and
                // saved, so the first interval counts from that moment.
                int personalNagCount = Settings.Default.nagFreeCount;
                DateTime? personalNagFirstDate = Settings.Default.nagFreeDate;
                if (personalNagFirstDate == DateTime.MinValue) {
                    personalNagFirstDate = DateTime.Now;
                    Settings.Default.nagFreeDate = (DateTime)personalNagFirstDate;
                    Settings.Default.Save();
                }

                // The interval step grows with each reminder shown and caps at five. Count 0 gives
                // 1 (9 days), count 2 gives 3 (27 days), and count 4 or more gives 5 (45 days).
                int personalDelay = Math.Min(personalNagCount, 4) + 1;

                string heading, body;

                // nagFreeDate is reset to now after each reminder, so the interval is measured
                // from the last reminder, not the first.
                if (DateTime.Now > personalNagFirstDate.Value.AddDays(9 * personalDelay)) {

                    // Two message families are chosen with equal chance: one body with one of six
                    // headings, or another body with one of four. Random.Next(n) yields 0..n-1, so
                    // each default branch takes the last value.
                    if (nagRandom.Next(2) == 0) {
                        body = LocalizedResources.GetText211();
                        switch (nagRandom.Next(6)) {
                            case 0:
                                heading = LocalizedResources.GetText205();
                                break;
                            case 1:
                                heading = LocalizedResources.GetText206();
                                break;
                            case 2:
                                heading = LocalizedResources.GetText207();
                                break;
                            case 3:
                                heading = LocalizedResources.GetText208();
                                break;
                            case 4:
                                heading = LocalizedResources.GetText209();
                                break;
                            default:
                                heading = LocalizedResources.GetText210();
                                break;
                        }
                    } else {
                        body = LocalizedResources.GetText216();
                        switch (nagRandom.Next(4)) {
                            case 0:
                                heading = LocalizedResources.GetText212();
                                break;
                            case 1:
                                heading = LocalizedResources.GetText213();
                                break;
                            case 2:
                                heading = LocalizedResources.GetText214();
                                break;
                            default:
                                heading = LocalizedResources.GetText215();
                                break;
                        }
                    }

                    // The form is built with a purchase address, and the chosen heading and body
                    // replace its label texts.
                    MessageForm buyForm = new MessageForm("http://www.rentevia.com/buy");
                    buyForm.headingLabel.Text = heading;
                    buyForm.bodyLabel.Text = body;
                    MessageForm nagForm = buyForm;

                    // ShowDialog blocks until the form closes; only then are the incremented count
                    // and the new date saved.
                    nagForm.ShowDialog();
                    nagForm.Focus();

                    Settings.Default.nagFreeCount = personalNagCount + 1;
                    Settings.Default.nagFreeDate = DateTime.Now;
                    Settings.Default.Save();
                    return;
                }

                // Own counter and date, initialized from MinValue the same way as the first
                // reminder's.
                int businessNagCount = Settings.Default.nagBusinessCount;
                DateTime? businessNagFirstDate = Settings.Default.nagBusinessDate;
                if (businessNagFirstDate == DateTime.MinValue) {
                    businessNagFirstDate = DateTime.Now;
                    Settings.Default.nagBusinessDate = (DateTime)businessNagFirstDate;
                    Settings.Default.Save();
                }

                // Reuses personalDelay as a month count capped at four. Count 0 waits 1 month, and
                // count 3 or more waits 4 months.
                personalDelay = Math.Min(businessNagCount, 3) + 1;

                if (DateTime.Now > businessNagFirstDate.Value.AddMonths(personalDelay)) {

                    ExitDialog businessDialog = new ExitDialog();
                    businessDialog.ShowDialog();
                    businessDialog.Focus();

                    Settings.Default.nagBusinessCount = businessNagCount + 1;
                    Settings.Default.nagBusinessDate = DateTime.Now;
                    Settings.Default.Save();
                    return;
                }

                // When AppHelper.IsInActiveDirectory is true, a separate window starts at the
                // first check. Within two months of it, the dialog shows once immediately and then
                // at most about weekly.
                if (AppHelper.IsInActiveDirectory()) {
                    DateTime? businessNagFirstDateForCheckCounting = Settings.Default.nagBusinessDateForAdCheck;
                    if (businessNagFirstDateForCheckCounting == DateTime.MinValue) {
                        businessNagFirstDateForCheckCounting = DateTime.Now;
                        Settings.Default.nagBusinessDateForAdCheck = (DateTime)businessNagFirstDateForCheckCounting;
                        Settings.Default.Save();
                    }

                    // After the two-month window, this block shows nothing.
                    if (DateTime.Now < businessNagFirstDateForCheckCounting.Value.AddMonths(2)) {
                        if (Settings.Default.nagBusinessDateForAdCheckLast == DateTime.MinValue) {
                            ExitDialog firstAdDialog = new ExitDialog();
                            firstAdDialog.ShowDialog();
                            firstAdDialog.Focus();
                            Settings.Default.nagBusinessDateForAdCheckLast = DateTime.Now;
                            Settings.Default.Save();
                        } else {
                            // Shown again only on a weekday, on a different weekday than the last
                            // showing, and more than seven days after it. For example, if it was
                            // last shown Monday at 10:00, the next Monday fails the weekday test,
                            // so the earliest is Tuesday, eight days later.
                            DateTime? businessNagDateForAdCheckLast = Settings.Default.nagBusinessDateForAdCheckLast.AddDays(7);
                            if (
							(DateTime.Now.DayOfWeek != DayOfWeek.Sunday) &&
							(DateTime.Now.DayOfWeek != DayOfWeek.Saturday) &&
                            (DateTime.Now.DayOfWeek != Settings.Default.nagBusinessDateForAdCheckLast.DayOfWeek) &&
                            (DateTime.Now > businessNagDateForAdCheckLast)
                        ) {
                                ExitDialog weeklyAdDialog = new ExitDialog();
                                weeklyAdDialog.ShowDialog();
                                weeklyAdDialog.Focus();
                                Settings.Default.nagBusinessDateForAdCheckLast = DateTime.Now;
                                Settings.Default.Save();
                            }
                        }
                    }
                }
            }
        } catch (Exception nagException) {
            AppHelper.LogError(nagException.ToString());
        }
    }

	/// <summary>
	/// Sets the cache directly, without re-checking the stored serial, and refreshes the tray text.
	/// </summary>
	public void MarkRegistered() {
		try {
			this.registrationState = true;
			RebuildMenu();
		} catch (Exception e) {
			AppHelper.LogError(e.ToString());
			MessageBox.Show(e.Message);
		}
	}

	/// <summary>
	/// Clears and refills the context menu, then sets the icon and tooltip. The fixed items are
	/// re-added on each pass, while per-vault items are recreated with their vault in Tag. Errors
	/// are logged but not shown.
	/// </summary>
	public void RebuildMenu() {

        // Returns without changes until Initialize has attached a ContextMenu.
        if (this.TrayIcon.ContextMenu == null) {
            return;
        }

        try {

			// rebuild context menu based on current data

			this.TrayIcon.Visible = true;

			Menu.MenuItemCollection menuItems = this.TrayIcon.ContextMenu.GetContextMenu().MenuItems;
			menuItems.Clear();
			
			// Advanced mode lists every vault; basic mode shows a single Open item for the current
			// vault.
			if (VolumeRegistry.GetAdvancedMode()) {

				// add commands for all existing packages

				this.ShowMainItem.DefaultItem = true;
				menuItems.Add(this.ShowMainItem);

				menuItems.Add(new MenuItem("-"));

				foreach (CryptoMount p in Vaults) {

					// The label combines the volume name with the drive letter in parentheses and
					// fills the placeholder of the localized format strings.
					string packageName = p.VolumeName() + " (" + p.DriveLetter() + ")";

					// Open is offered only for mounted vaults. The toggle item is always added,
					// and its text depends on IsMounted.
					if (p.IsMounted == true) {
						MenuItem openPackageItem = new MenuItem(String.Format(StringTable.GetString(-231594837) + LocalizedResources.GetText113(), packageName));
						openPackageItem.Tag = p;
						openPackageItem.Click += new EventHandler(this.OnOpenClick);
						menuItems.Add(openPackageItem);
					}

					MenuItem togglePackageItem = new MenuItem(String.Format(StringTable.GetString(-231594837) + (p.IsMounted ? LocalizedResources.GetText119() : LocalizedResources.GetText111()), packageName));
					togglePackageItem.Tag = p;
					togglePackageItem.Click += new EventHandler(this.OnToggleClick);
					menuItems.Add(togglePackageItem);

					menuItems.Add(new MenuItem("-"));
				}

				// add commands for accounts with virtual drive are supported

				if (Program.MainContext != null && Program.MainContext.Vaults != null && Program.MainContext.Vaults.Count > 1) {

					// Mount-all and unmount-all appear only when Program.MainContext holds more
					// than one vault. Each is disabled when it has nothing to act on; for example,
					// with three vaults all closed, unmount-all is disabled.
					IEnumerable<CryptoMount> openedVaults = Program.MainContext.Vaults.Where(vault => vault.IsMounted);
					IEnumerable<CryptoMount> closedVaults = Program.MainContext.Vaults.Where(vault => !vault.IsMounted);

					MenuItem enableAllAccounts = new MenuItem(StringTable.GetString(-231594837) + LocalizedResources.GetText109());
					enableAllAccounts.Click += new EventHandler(this.OnMountAllClick);
					menuItems.Add(enableAllAccounts);
					enableAllAccounts.Enabled = true;

					MenuItem disableAllAccounts = new MenuItem(StringTable.GetString(-231594837) + LocalizedResources.GetText118());
					disableAllAccounts.Click += new EventHandler(this.OnUnmountAllClick);
					menuItems.Add(disableAllAccounts);
					disableAllAccounts.Enabled = true;

					if (closedVaults.Count() == Program.MainContext.Vaults.Count) {
						disableAllAccounts.Enabled = false;
					}
					if (openedVaults.Count() == Program.MainContext.Vaults.Count) {
						enableAllAccounts.Enabled = false;
					}

					menuItems.Add(new MenuItem("-"));
				}

				// add general commands

				menuItems.Add(this.AboutItem);

				menuItems.Add(new MenuItem("-"));

				menuItems.Add(this.ExitItem);

			} else {

				// add command for first package!

				if (this.Vaults.Count == 0) {
					// The basic label has three states: no vault, current vault mounted, and not
					// mounted. Formatting with an empty argument fills the placeholder with
					// nothing, and the result is then title-cased.
					this.OpenItem.Text = StringTable.GetString(-231594837) + String.Format(LocalizedResources.GetText116(), String.Empty);
				} else if (CurrentVault().IsMounted) {
					this.OpenItem.Text = StringTable.GetString(-231594837) + String.Format(LocalizedResources.GetText113(), String.Empty);
				} else {
					this.OpenItem.Text = StringTable.GetString(-231594837) + String.Format(LocalizedResources.GetText110(), String.Empty);
				}
                this.OpenItem.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(this.OpenItem.Text);
				// OpenItem is the default item here, while ShowMainItem is the default in advanced
				// mode, matching what OnTrayDoubleClick does in each mode.
				this.OpenItem.DefaultItem = true;

				menuItems.Add(this.OpenItem);

				menuItems.Add(new MenuItem("-"));

				this.ShowMainItem.DefaultItem = false;
				menuItems.Add(this.ShowMainItem);
				menuItems.Add(this.AboutItem);

				menuItems.Add(new MenuItem("-"));

				menuItems.Add(this.ExitItem);

			}

			// set icon

            bool atLeastOnePackageOpened = false;
			// Icon2 is used when any vault is mounted (advanced) or the current vault is mounted
			// (basic); otherwise Icon3, the icon Initialize sets.
			if (VolumeRegistry.GetAdvancedMode()) {
				foreach (CryptoMount p in Vaults) {
					atLeastOnePackageOpened = atLeastOnePackageOpened || p.IsMounted;
				}
			} else {
				atLeastOnePackageOpened = CurrentVault().IsMounted;
			}
			this.TrayIcon.Icon = atLeastOnePackageOpened ? LocalizedResources.GetIcon2() : LocalizedResources.GetIcon3();

			// set tooltip

			string tooltip = string.Empty;

			// The suffix naming the mounted vault is added only in basic mode.
			if (!VolumeRegistry.GetAdvancedMode() && CurrentVault().IsMounted) {
				tooltip = " " + CurrentVault().VolumeName() + " (" + CurrentVault().DriveLetter() + ")";
			}

			// The base text depends on the registration state and includes the product version.
			string trayText = (this.IsRegistered() ? LocalizedResources.GetText189() + " - " : LocalizedResources.GetText188() + " - ") + Application.ProductVersion;
			// If setting the text with the suffix throws, for example because it exceeds the
			// tooltip length limit, the shorter text without the vault is used.
			try {
				this.TrayIcon.Text = trayText + tooltip;
			} catch (Exception) {
				this.TrayIcon.Text = trayText;
			}

            // An open main window is refreshed so it matches the rebuilt menu.
            if (this.MainWindow.Visible) {
                this.MainWindow.RefreshLayout();
            }
		} catch (Exception menuException) {
			AppHelper.LogError(menuException.ToString());
		}
    }

    /// <summary>
    /// Runs on the thread started by Initialize. It waits 5 seconds, posts an XML report, then
    /// handles a signed reply that can revoke the license or announce a newer version. Every
    /// failure, including network errors, missing reply elements or an unparsable version, is only
    /// logged.
    /// </summary>
    public void CheckForUpdates() {
        try {
            Thread.Sleep(5000);

            // build xml
            MemoryStream reportStream = new MemoryStream();
            // The report is built as an XmlDocument, saved through this indented UTF-8 writer into
            // memory, and sent as raw bytes.
            XmlTextWriter reportWriter = new XmlTextWriter(reportStream, Encoding.UTF8);
            reportWriter.Formatting = Formatting.Indented;

            XmlDocument reportDocument = new XmlDocument();
            reportDocument.AppendChild(reportDocument.CreateXmlDeclaration("1.0", "UTF-8", null));

            XmlElement report = reportDocument.CreateElement("Report");
            reportDocument.AppendChild(report);

            // Fields: assembly version, the OS version string with the default input language as a
            // locale attribute, the 64-bit flag, and the computer id.
            report.AppendChild(CryptorSettings.CreateTextElement(reportDocument, "telrerel_version", Assembly.GetExecutingAssembly().GetName().Version.ToString()));
            Dictionary<string, string> osAttributes = new Dictionary<string, string>();
            osAttributes.Add("locale", InputLanguage.DefaultInputLanguage.Culture.ToString()); // shortest possible rfc 4646 string
            report.AppendChild(CryptorSettings.CreateTextElement(reportDocument, "os", Environment.OSVersion.VersionString, osAttributes));
            report.AppendChild(CryptorSettings.CreateTextElement(reportDocument, "os_is_64", AppHelper.Is64BitOperatingSystem().ToString()));
            report.AppendChild(CryptorSettings.CreateTextElement(reportDocument, "computerid", AppHelper.GetComputerId()));

            string userId = String.Empty;
            // account_userid is the hex form of a hash of the current vault's volume salt, or
            // empty when there is no volume; the salt itself is not sent.
            if (this.CurrentVault() != null && this.CurrentVault().Volume() != null) {
                userId = AppHelper.ToHexString(CryptoHelper.HashBytes(this.CurrentVault().Volume().GetSaltBytes()));
            }
            report.AppendChild(CryptorSettings.CreateTextElement(reportDocument, "account_userid", userId));

            string affiliateId = String.Empty;
            report.AppendChild(CryptorSettings.CreateTextElement(reportDocument, "affiliateid", affiliateId));

            // serial carries only a hash of the stored serial and is empty for unregistered
            // installs; affiliateid is always empty.
            string serialHash = String.Empty;
            if (this.IsRegistered()) {
                serialHash = CryptoHelper.HashSerial(Settings.Default.serialNumber);
            }
            report.AppendChild(CryptorSettings.CreateTextElement(reportDocument, "serial", serialHash));

            // write out
            reportDocument.Save(reportWriter);
            byte[] payload = reportStream.ToArray();
            reportWriter.Close();
            reportStream.Close();

            // send

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(LocalizedResources.GetText225()));
            // The endpoint comes from localized resources. The body length is set before the
            // request stream is opened and written.
            request.Method = "POST";
            request.ContentType = @"x-www-form-urlencoded";
            request.ContentLength = payload.Length;

            using (Stream requestStream = request.GetRequestStream()) {
                requestStream.Write(payload, 0, payload.Length);
            };

            // parse result

            var doc = new XmlDocument();
            // With no resolver, loading the reply does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            using (WebResponse response = request.GetResponse()) {
                doc.Load(response.GetResponseStream());
            }
            // These indexers return null for missing elements, so a reply lacking any of the four
            // throws and is caught below.
            string currentVersion = doc.DocumentElement["telrerel_version"].InnerText;
            string patchPage = doc.DocumentElement["patch_page"].InnerText;
            string message = doc.DocumentElement["message"].InnerText;
            string signature = doc.DocumentElement["signature"].InnerText;

            // The signature covers version, patch page and message, concatenated in that order
            // with no separator. A change to any of them fails verification, and the reply is
            // ignored silently.
            StringBuilder signedText = new StringBuilder();
            signedText.Append(currentVersion);
            signedText.Append(patchPage);
            signedText.Append(message);

            // verify signature

            if (!CryptoHelper.VerifySignature(signedText.ToString(), signature)) {
                return; // signature check failed
            }

            // The reply version "invalid" affects only registered installs. The stored serial is
            // cleared and saved, the user is warned, the cache is set to false, the menu is
            // rebuilt, and the current vault is unmounted and mounted again.
            if (this.IsRegistered() && currentVersion == "invalid") {
                Settings.Default.serialNumber = null;
                Settings.Default.Save();
                MessageBox.Show(LocalizedResources.GetText144(), LocalizedResources.GetText20() + " - " + LocalizedResources.GetText24(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.SetRegistered(false);
                this.RebuildMenu();
                if (this.CurrentVault() != null) {
                    this.CurrentVault().Unmount();
                    this.CurrentVault().MountHidden();
                }
                return;
            }

            Version installedVersion = new Version(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
            Version latestVersion = new Version(currentVersion);
            if (installedVersion.CompareTo(latestVersion) < 0) {

                // Clicking the balloon passes the reply's patch page to Process.Start. The handler
                // detaches itself after the first click.
                BalloonTipCallback openPatchPage = (sender, e) => {
                    Process.Start(patchPage);
                };
                this.ShowBalloon(500, LocalizedResources.GetText19(), LocalizedResources.GetText18(), ToolTipIcon.Info, openPatchPage);
            }
        } catch (Exception updateException) {
            AppHelper.LogError(updateException.ToString());
        }
    }

    /// <summary>
    /// Removing a handler that is null or not attached has no effect.
    /// </summary>
    private void ClearBalloonHandler() {
        this.TrayIcon.BalloonTipClicked -= this.balloonClickHandler;
    }

    /// <summary>
    /// The previous handler is removed before the new one is attached, so at most one handler set
    /// through this field is attached at a time.
    /// </summary>
    private void SetBalloonHandler(EventHandler handler) {
        this.TrayIcon.BalloonTipClicked -= this.balloonClickHandler;
        this.balloonClickHandler = handler;
        this.TrayIcon.BalloonTipClicked += this.balloonClickHandler;
    }

    /// <summary>
    /// Passes no callback, which also detaches any earlier click handler.
    /// </summary>
    public void ShowBalloon(int timeout, string title, string text, ToolTipIcon icon) {
        this.ShowBalloon(timeout, title, text, icon, null);
    }

    public delegate void BalloonTipCallback(Object sender, EventArgs e);

    /// <summary>
    /// With a callback, the wrapper detaches itself before calling it, so one balloon runs its
    /// callback at most once. Without one, any earlier handler is removed, so clicking a plain
    /// balloon does not run a previous balloon's callback.
    /// </summary>
    public void ShowBalloon(int timeout, string title, string text, ToolTipIcon icon, BalloonTipCallback callback) {

        EventHandler balloonHandler = null;

        if (callback == null) {
            this.ClearBalloonHandler();
        } else {
            balloonHandler = (sender, eventArgs) => {
                this.ClearBalloonHandler();
                callback(sender, eventArgs);
            };
            this.SetBalloonHandler(balloonHandler);
        }
        this.TrayIcon.ShowBalloonTip(timeout, title, text, icon);
    }

    /// <summary>
    /// In silent run mode, only errors raised with mode Silent are shown. In every other run mode,
    /// each error shows a balloon with the exception message.
    /// </summary>
    public void ShowError(Exception exception, Program.StartupMode mode) {
        if (Program.RunMode == Program.StartupMode.Silent && mode != Program.StartupMode.Silent) {
            return;
        }

        this.ShowBalloon(100, LocalizedResources.GetText13(), exception.Message, ToolTipIcon.Error);
    }

    /// <summary>
    /// Null or empty serials return false without decoding. A serial that fails to decode, or that
    /// throws during verification, also yields false. The signature is checked against the UTF-8
    /// bytes of a fixed string.
    /// </summary>
    public bool VerifySerialNumber(string serialNumber) {
        if (String.IsNullOrEmpty(serialNumber)) {
            return false;
        }

        try {
            return CryptoHelper.VerifySerialSignature(Encoding.UTF8.GetBytes("RenteViaVerification"), CryptoHelper.DecodeSerial(serialNumber));
        } catch (Exception) {
            return false;
        }
    }

    private void OnExitClick(object sender, EventArgs e) {
        Application.Exit();
    }

    /// <summary>
    /// Public entry point that exits the same way as the menu's Exit item.
    /// </summary>
    public void Exit(object sender, EventArgs e) {
        this.OnExitClick(sender, e);
    }

    public bool IsPortable() {
        return Program.Options.Portable;
    }

    /// <summary>
    /// Advanced mode opens the main window. Basic mode reuses OnOpenClick with the tray icon as
    /// sender, which works because the basic branch never reads sender.
    /// </summary>
    private void OnTrayDoubleClick(object sender, EventArgs e) {
        if (VolumeRegistry.GetAdvancedMode()) {
            this.ShowMainWindow(sender, e);
        } else {
            this.OnOpenClick(sender, e);
        }
    }

    /// <summary>
    /// In advanced mode the sender must be a per-vault MenuItem whose Tag holds the vault, as
    /// RebuildMenu sets up. Basic mode works on CurrentVault, or opens setup when no vault exists.
    /// </summary>
    private void OnOpenClick(object sender, EventArgs e) {

        try {
            if (VolumeRegistry.GetAdvancedMode()) {

                // explorer window hat been opened within systray menu -> package already known

                CryptoMount vault = (CryptoMount)((MenuItem)sender).Tag;

                if (vault.IsMounted == true) {
                    // Opens Explorer at the vault's drive letter. Unmounted vaults are skipped,
                    // and the Open item is only created for mounted ones.
                    Process.Start("explorer.exe", vault.DriveLetter());
                }

            } else {

                // explorer window has not been opened within systray menu -> package might be new

                if (this.Vaults.Count == 0) {

                    // MainForm2.IsWindowOpen keeps a second wizard from opening while one is
                    // already showing.
                    if (MainForm2.IsWindowOpen == false) {
                        MainForm2 setupForm = new MainForm2();
                        setupForm.StartPosition = FormStartPosition.CenterScreen;
                        setupForm.ShowIcon = true;
                        setupForm.ShowInTaskbar = true;
                        setupForm.ReopenAsFirstPage();
                        setupForm.SwitchToBasicMode();
                        setupForm.ShowDialog();

                        this.RebuildMenu();
                    }

                } else {

                    if (this.CurrentVault().IsMounted) {
                        Process.Start("explorer.exe", this.CurrentVault().DriveLetter());
                    } else {
                        // In basic mode, clicking on an unmounted vault mounts it instead of
                        // opening Explorer.
                        this.CurrentVault().MountHidden();
                    }
                }
            }
        } catch (Exception openException) {
            AppHelper.LogError(openException.ToString());
            MessageBox.Show(openException.Message);
        }
    }

    /// <summary>
    /// The sender is a per-vault menu item, and the vault in its Tag is toggled. Failures are
    /// logged and shown.
    /// </summary>
    private void OnToggleClick(object sender, EventArgs e) {
        try {
            CryptoMount vault = (CryptoMount)((MenuItem)sender).Tag;

            if (vault.IsMounted) {
                vault.Unmount();
            } else {
                vault.MountHidden();
            }
        } catch (Exception toggleException) {
            AppHelper.LogError(toggleException.ToString());
            MessageBox.Show(toggleException.Message);
        }
    }

    /// <summary>
    /// Does nothing while IsLocked. An already visible window gets a beep and is brought to the
    /// front; a hidden one is shown.
    /// </summary>
    public void ShowMainWindow(object sender, EventArgs e) {
        try {
            if (this.IsLocked) {
                return;
            }

            if (MainWindow.Visible) {
                System.Media.SystemSounds.Beep.Play();

                this.MainWindow.Focus();
                NativeMethods.SwitchToThisWindow(this.MainWindow.Handle, true);
            } else {
                MainWindow.Show();
            }
        } catch (Exception windowException) {
            AppHelper.LogError(windowException.ToString());
            MessageBox.Show(windowException.Message);
        }
    }

    /// <summary>
    /// A new StatusForm is created on each click and shown modelessly.
    /// </summary>
    private void OnAboutClick(object sender, EventArgs e) {
        try {
            new StatusForm().Show();
        } catch (Exception aboutException) {
            AppHelper.LogError(aboutException.ToString());
            MessageBox.Show(aboutException.Message);
        }
    }

    /// <summary>
    /// Each mounted vault is unmounted inside its own try, so one failure is reported and the loop
    /// continues with the rest. The outer catch covers errors from the enumeration itself.
    /// </summary>
    private void OnUnmountAllClick(object sender, EventArgs e) {
        try {
            foreach (CryptoMount vault in Program.MainContext.Vaults.Where(mounted => mounted.IsMounted == true)) {
                try {
                    vault.Unmount();
                } catch (Exception vaultException) {
                    AppHelper.LogError(vaultException.ToString());
                    MessageBox.Show(vaultException.Message);
                }
            }
        } catch (Exception menuException) {
            AppHelper.LogError(menuException.ToString());
            MessageBox.Show(menuException.Message);
        }
    }

    /// <summary>
    /// Same pattern as OnUnmountAllClick, applied to vaults that are not mounted and using
    /// MountHidden.
    /// </summary>
    private void OnMountAllClick(object sender, EventArgs e) {
        try {
            foreach (CryptoMount vault in Program.MainContext.Vaults.Where(unmounted => unmounted.IsMounted == false)) {
                try {
                    vault.MountHidden();
                } catch (Exception vaultException) {
                    AppHelper.LogError(vaultException.ToString());
                    MessageBox.Show(vaultException.Message);
                }
            }
        } catch (Exception menuException) {
            AppHelper.LogError(menuException.ToString());
            MessageBox.Show(menuException.Message);
        }
    }
}

#pragma warning disable 693

/// <summary>
/// While not interactive and outside the designer, this TabControl answers window message 4904 with
/// result 1 without passing it to the base class; every other message goes through. interactive
/// defaults to false, so the filter is active until IsInteractive(true) is called.
/// </summary>
public sealed class SilentTabControl : System.Windows.Forms.TabControl {
	private System.ComponentModel.IContainer components;
	private bool interactive;

	public SilentTabControl() {
		this.InitializeComponent();
	}

	public bool IsInteractive() {
		return this.interactive;
	}

	public void IsInteractive(bool value) {
		this.interactive = value;
	}

	protected override void WndProc(ref Message m) {
		if (IsInteractive() == false) {
			if (m.Msg == 4904) {
				if (this.DesignMode == false) {
					m.Result = new IntPtr(1);
					return;
				}
			}
		}
	    base.WndProc(ref m);
	}

	/// <summary>
	/// Disposes the components container created in InitializeComponent before the base disposal.
	/// </summary>
	protected override void Dispose(bool disposing) {
	    if (disposing == true) {
			if (this.components != null) {
			    this.components.Dispose();
			}
		}
	    base.Dispose(disposing);
    }

	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
	}
}
#pragma warning restore 693
