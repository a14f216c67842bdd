/*
 * Represents one vault: a folder on disk, described by a config file and mounted as a virtual
 * drive through the callback file system. Paths, drive letter, password and volume name come from
 * per-instance fields. For the current vault, however, they come from Program.Options whenever
 * that option is non-empty. MountVolume loads the config, builds the CryptoHelper from the
 * password, creates the storage on a worker thread, adds mounting points and starts a
 * cache-refresh thread; Unmount undoes those steps. ConvertFiles unmounts, runs CryptFolder once
 * to check and once to rename, flips the volume mode, saves the config and mounts again.
 * SaveSettings and FromSettings turn an instance into a dictionary and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using CallbackFS;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;
using DirectoryInfo = Alphaleonis.Win32.Filesystem.DirectoryInfo;
using Directory = Alphaleonis.Win32.Filesystem.Directory;
using File = Alphaleonis.Win32.Filesystem.File;
using Path = Alphaleonis.Win32.Filesystem.Path;

public sealed partial class CryptoMount
{
    /// <summary>
    /// Config loaded lazily by Volume() or set by MountVolume; it stays null until a load succeeds.
    /// </summary>
    private CryptorSettings key;
    /// <summary>
    /// Built in MountVolume from the password and the config; TransformName and ResolvePath need it
    /// set first.
    /// </summary>
    public CryptoHelper ActiveCryptor;

    public bool IsMounted;
    /// <summary>
    /// Created on the first mount and kept afterwards; Unmount only disables it.
    /// </summary>
    public Watcher FileWatcher;

    /// <summary>
    /// Runs vfsDriveRefreshWorker while the vault is mounted; Unmount aborts it.
    /// </summary>
    private Thread refreshThread;
    /// <summary>
    /// Used instead of keyPath for the current vault when Program.Options.LocalPath is set.
    /// SaveSettings writes keyPath only, so this session value is not saved.
    /// </summary>
    private string sessionKeyPath;

    public CryptoMount() { }

    public CryptoMount(string localPath, string driveLetter)
    {
        LocalPath(localPath);
        DriveLetter(driveLetter);
    }

    private string _LocalPath = string.Empty;
    private string _DriveLetter = string.Empty;
    private string _Password = string.Empty;
    private string _VolumeName = StringTable.GetString(-231588979);

    /// <summary>
    /// Static, so it is shared by every instance; CryptFolder increments it for each attempted
    /// entry, retries included.
    /// </summary>
    private static int processedCount = 0;

    public string LocalPath()
    {
        // For the current vault a non-empty Program.Options value wins over the field; each
        // accessor pair below follows the same rule.
        if (this == Program.MainContext.CurrentVault() &&
            !String.IsNullOrEmpty(Program.Options.LocalPath)) { return Program.Options.LocalPath; };
        return _LocalPath;
    }

    public void LocalPath(string localPath)
    {
        // The option is overwritten only when it is already non-empty. The field is always set, so
        // both sources then hold the new value.
        if (this == Program.MainContext.CurrentVault() &&
            !String.IsNullOrEmpty(Program.Options.LocalPath)) { Program.Options.LocalPath = localPath; };
        _LocalPath = localPath;
    }

    public string DriveLetter()
    {
        if (this == Program.MainContext.CurrentVault() &&
            !String.IsNullOrEmpty(Program.Options.DriveLetter)) { return Program.Options.DriveLetter; };
        return _DriveLetter;
    }

    public void DriveLetter(string driveLetter)
    {
        if (this == Program.MainContext.CurrentVault() &&
            !String.IsNullOrEmpty(Program.Options.DriveLetter)) { Program.Options.DriveLetter = driveLetter; };
        _DriveLetter = driveLetter;
    }

    public string Password()
    {
        if (this == Program.MainContext.CurrentVault() &&
            !String.IsNullOrEmpty(Program.Options.Password)) { return Program.Options.Password; };
        return _Password;
    }
        
    public void Password(string password)
    {
        if (this == Program.MainContext.CurrentVault() &&
            !String.IsNullOrEmpty(Program.Options.Password)) { Program.Options.Password = password; };
        _Password = password;
    }

    public string VolumeName()
    {
        if (this == Program.MainContext.CurrentVault() &&
            !String.IsNullOrEmpty(Program.Options.VolumeName)) { return Program.Options.VolumeName; };
        return _VolumeName;
    }

    public void VolumeName(string name)
    {
        if (this == Program.MainContext.CurrentVault() &&
            !String.IsNullOrEmpty(Program.Options.VolumeName)) { Program.Options.VolumeName = name; };
        _VolumeName = name;
    }

    public CryptorSettings Volume()
    {
        // A failed load is swallowed and leaves key null, so a later call tries again, and callers
        // may receive null.
        if (key == null) try
            {
                // If the primary config file is missing but the backup one exists, the backup path
                // becomes the config file before loading.
                if (!File.Exists(ConfigFile()) && File.Exists(FallbackConfigFile())) ConfigFile(FallbackConfigFile());
                key = CryptorSettings.Load(ConfigFile());
            }
            catch (Exception) { };
        return key;
    }
    
    public void Volume(CryptorSettings settings)
    {
        key = settings;
    }

    public bool CanEncryptNames()
    {
        // The global option can switch name encryption off, but it cannot switch it on.
        return encryptNames && !Program.Options.DisableNameEncryption;
    }
    public void EncryptNames(bool enabled)
    {
        encryptNames = enabled;
    }

    public bool ForceNetworkMode()
    {
        // The per-vault flag and the global option are ORed, so either one turns the mode on. The
        // same holds for the three mode getters below.
        return forceNetworkMode || Program.Options.ForceNetworkMode;
    }
    public void ForceNetworkMode(bool enabled)
    {
        forceNetworkMode = enabled;
    }

    public bool ForceFixedMode()
    {
        return forceFixedMode || Program.Options.ForceFixedMode;
    }
    public void ForceFixedMode(bool enabled)
    {
        forceFixedMode = enabled;
    }

    public bool ForceRemovableMode()
    {
        return forceRemovableMode || Program.Options.ForceRemovableMode;
    }
    public void ForceRemovableMode(bool enabled)
    {
        forceRemovableMode = enabled;
    }

    public bool UseSystemMount()
    {
        return useSystemMount || Program.Options.UseSystemMount;
    }
    public void UseSystemMount(bool enabled)
    {
        useSystemMount = enabled;
    }

    private string KeyPath()
    {
        // Both the getter and the setter test Program.Options.LocalPath, not the ConfigFile
        // option, to choose the session field.
        if (this == Program.MainContext.CurrentVault() && !String.IsNullOrEmpty(Program.Options.LocalPath)) return sessionKeyPath;
        return keyPath;
    }
    private void KeyPath(string path)
    {
        if (this == Program.MainContext.CurrentVault() && !String.IsNullOrEmpty(Program.Options.LocalPath))
        {
            sessionKeyPath = path;
            return;
        }
        keyPath = path;
    }

    /// <summary>
    /// Resolution order: a non-empty ConfigFile option for the current vault, then a stored key
    /// path, else the primary config name under LocalPath(). The default is stored through KeyPath,
    /// so the existence check runs only on the first call.
    /// </summary>
    public string ConfigFile()
    {
        if (this == Program.MainContext.CurrentVault() && !String.IsNullOrEmpty(Program.Options.ConfigFile)) return Program.Options.ConfigFile;
        if (String.IsNullOrEmpty(KeyPath()))
        {
            KeyPath(System.IO.Path.Combine(LocalPath(), CryptorSettings.PrimaryConfigFileName));
            try
            {
                // If the primary file is absent and the vault path contains the provider object's
                // folder, the backup config name is used instead. Any error here is ignored and
                // leaves the primary path.
                if (!AppHelper.FileExists(KeyPath()))
                {
                    RenteVia.CloudStorageProvider.Box box = new RenteVia.CloudStorageProvider.Box();
                    if (LocalPath().Contains(box.GetFolder()))
                    {
                        KeyPath(LocalPath() + System.IO.Path.DirectorySeparatorChar + CryptorSettings.BackupConfigFileName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        return KeyPath();
    }
    public void ConfigFile(string path)
    {
        if (this == Program.MainContext.CurrentVault() && !String.IsNullOrEmpty(Program.Options.ConfigFile)) Program.Options.ConfigFile = path;
        KeyPath(path);
    }
    public string FallbackConfigFile()
    {
        return AppHelper.CombinePath(LocalPath(), CryptorSettings.BackupConfigFileName);
    }

    /// <summary>
    /// Mounts without starting the external program at the end; ConvertFiles calls it on the form's
    /// thread.
    /// </summary>
    public void MountHidden()
    {
        MountVolume(false);
    }

    /// <summary>
    /// directCall decides whether an external program is started after a successful mount. It is
    /// also passed to PasswordForm when the password is rejected.
    /// </summary>
    public void MountVolume(bool directCall)
    {
        // When the vault folder is missing, advanced mode reports it as an error; otherwise the
        // application exits and nothing is mounted.
        if (!System.IO.Directory.Exists(LocalPath()))
        {
            if (VolumeRegistry.GetAdvancedMode())
            {
                throw new Exception(
                    String.Format(LocalizedResources.GetText85(), 
                    LocalPath()));
            }
            else
            {
                Program.MainContext.Exit(null, null);
                return;
            }
        }

        // Unlike in Volume(), a load failure here reaches the caller.
        if (!File.Exists(ConfigFile()) && File.Exists(FallbackConfigFile())) ConfigFile(FallbackConfigFile());
        Volume(CryptorSettings.Load(ConfigFile()));

        DriveInfo[] drives = DriveInfo.GetDrives();
        // Only the first character is compared, case-insensitively. With drive letter "e" and an
        // existing drive "E:\", the mount fails.
        foreach (DriveInfo drive in drives)
        {
            if (drive.Name.Substring(0, 1).ToUpper().Equals(DriveLetter().Substring(0, 1).ToUpper()))
            {
                throw new Exception(
                    LocalizedResources.GetText81());
            }
        }

        try
        {
            ActiveCryptor = new CryptoHelper(
                Password(),
                Volume().WrappedKey, 
                Volume().KeySizeBits, 
                Volume().ChunkSize,
                Convert.FromBase64String(Volume().Salt), 
                Volume().Iterations, 
                CanEncryptNames());
        }
        catch (Exception exception)
        {
            // A CryptographicException, or any exception already tagged with one of the two marker
            // strings under Data key 0, counts as a rejected password. The password is then
            // cleared and PasswordForm is shown instead of throwing.
            if (exception is CryptographicException)
            {
                exception.Data[0] = StringTable.GetString(-231588970);
            }

            if (exception.Data[0] != null)
            {
                if (exception.Data[0].ToString() == StringTable.GetString(-231588970) || 
                    exception.Data[0].ToString() == StringTable.GetString(-231601014))
                {
                    Password(null);
                    var dialog = new PasswordForm(this, directCall);
                    dialog.Show();
                    dialog.Focus();
                    return;
                }
            }
            throw;
        }
        finally
        {
            // Runs whether or not the cryptor was built, so with keepPassword off the password is
            // cleared after every attempt.
            if (!keepPassword)
            {
                Password(null);
            }
        }

        try
        {
            try
            {
                AppHelper.LogInfo(StringTable.GetString(-231588959));
                // ForceFixedMode skips detection of the storage kind.
                CurrentStorageKind = ForceFixedMode() ? 
                    StorageKind.Fixed : AppHelper.GetStorageKind(LocalPath());
                if (Storage == null)
                {
                    // Created once and reused by later mounts of this instance.
                    Storage = new CallbackFileSystem2(this);
                }

                Storage.CallAllOpenCloseCallbacks = true;
                Storage.CaseSensitiveFileNames = true;
                Storage.SerializeCallbacks = true;

                // One option switches all three caches together.
                var useCache = !Program.Options.DisableCache;
                Storage.FileCacheEnabled = useCache;
                Storage.MetaDataCacheEnabled = useCache;
                Storage.NonexistentFilesCacheEnabled = useCache;

                try
                {
                    AppHelper.LogDebug(StringTable.GetString(-231588941) + AppHelper.FormatPath(LocalPath()) + StringTable.GetString(-231589926));
                    AppHelper.LogDebug(StringTable.GetString(-231588882) + StorageMapping.GetName(CurrentStorageKind));
                    Storage.StorageCharacteristics = StorageMapping.Characteristics[CurrentStorageKind];

                    // Plug-and-play disk storage is used only when the OS version is 6.2 or later,
                    // and both system mount and forced network mode are on. The characteristics
                    // set just above are then cleared.
                    if (Environment.OSVersion.Version >= new Version(6, 2) && UseSystemMount() && ForceNetworkMode())
                    {
                        Storage.StorageType = CbFsStorageType.stDiskPnP;
                        Storage.StorageCharacteristics = 0;
                    }

                    // Storage is created on a separate thread so it can be given up: after 300000
                    // ms (five minutes) the thread is aborted and the mount fails.
                    Thread storageCreationThread = new Thread(new ThreadStart(CreateStorage));
                    storageCreationThread.Start();

                    var startTime = DateTime.Now;
                    while (storageCreationThread.IsAlive)
                    {
                        var maxTime = startTime.AddMilliseconds(300000d);
                        if (maxTime < DateTime.Now)
                        {
                            storageCreationThread.Abort();
                            throw new Exception(LocalizedResources.GetText83());
                        }
                    }

                    // CreateStorage swallows its own errors, so success is judged here by
                    // StoragePresent.
                    if (!Storage.StoragePresent)
                    {
                        throw new Exception(LocalizedResources.GetText82());
                    }
                    // Set before the remaining steps, so a later failure in this block lets the
                    // outer handler call Unmount.
                    IsMounted = true;

                    AppHelper.LogDebug(StringTable.GetString(-231589119));
                    if (FileWatcher == null)
                    {
                        FileWatcher = new Watcher(this);
                    }

                    AppHelper.LogDebug(StringTable.GetString(-231589088));
                    FileWatcher.SetEnabled(true);

                    AppHelper.LogDebug(StringTable.GetString(-231589043));
                    refreshThread = new Thread(new ThreadStart(vfsDriveRefreshWorker));

                    AppHelper.LogDebug(StringTable.GetString(-231589018));
                    refreshThread.Start();

                    AppHelper.LogInfo(string.Format(StringTable.GetString(-231589224),
                        CurrentStorageKind, UseSystemMount(), ForceNetworkMode()));
                    // The flags depend on the storage kind and on both mode switches.
                    uint mountFlags = StorageMapping.GetMountFlags(CurrentStorageKind, UseSystemMount(), ForceNetworkMode());

                    string driveLetter = DriveLetter();
                    // For network storage the mounting point is a path built from the vault path,
                    // volume name and drive letter, not the bare letter.
                    if (CurrentStorageKind == StorageKind.Network)
                    {
                        driveLetter = StorageMapping.GetNetworkPath(LocalPath(), VolumeName(), DriveLetter());
                    }

                    // Each mounting point is registered with AppHelper before it is added to the
                    // storage. This pair passes no LUID; a second pair tied to the current logon
                    // session may follow below.
                    AppHelper.RegisterMountPoint(LocalPath(), driveLetter, mountFlags, null);
                    Storage.AddMountingPoint(driveLetter, mountFlags, null);

                    var isAdmin = SecurityHelper.IsAdministrator();
                    AppHelper.LogInfo(StringTable.GetString(-231589166) + isAdmin);

                    // Without system mount, an administrator also gets a mounting point tied to
                    // the current LUID. A failure there is only logged, and the mount goes on.
                    if (!UseSystemMount())
                    {
                        if (isAdmin)
                        {
                            try
                            {
                                LUID luid = SecurityHelper.GetCurrentLuid();
                                AppHelper.RegisterMountPoint(LocalPath(), driveLetter, mountFlags, luid);
                                Storage.AddMountingPoint(driveLetter, mountFlags, luid);
                            }
                            catch (Exception ex)
                            {
                                AppHelper.LogInfo(StringTable.GetString(-231589367));
                                AppHelper.LogInfo(ex.ToString());
                            }
                        }
                    }

                    AppHelper.LogInfo(StringTable.GetString(-231589343));
                }
                catch (Exception ex)
                {
                    AppHelper.LogInfo(ex.ToString());

                    // Every inner failure is rewrapped with the same user-facing message, with the
                    // cause kept as InnerException.
                    throw new Exception(LocalizedResources.GetText82(), ex);
                }
            }
            catch (Exception ex)
            {
                AppHelper.LogInfo(StringTable.GetString(-231589304));
                AppHelper.LogInfo(ex.ToString());

                // Only a mount that reached IsMounted = true is torn down before the exception
                // propagates.
                if (IsMounted)
                {
                    Unmount();
                }
                throw;
            }
        }
        finally
        {
            // Runs even after a successful mount. When IsMounted is set and the call came
            // directly, an external program is started with the drive letter.
            if (IsMounted)
            {
                if (directCall)
                {
                    Process.Start(StringTable.GetString(-231598874), DriveLetter());
                }
            }
            // The menu is rebuilt after every attempt that gets past the cryptor setup, whether it
            // succeeds or not.
            Program.MainContext.RebuildMenu();
        }
    }

    /// <summary>
    /// Works in the reverse order of mounting: stop the refresh thread, delete the mounting points,
    /// unmount the media, delete the storage, then disable the watcher.
    /// </summary>
    public void Unmount()
    {
        try
        {
            AppHelper.LogInfo(StringTable.GetString(-231589283) + DriveLetter());
            if (refreshThread != null)
            {
                refreshThread.Abort();
            }

            if (Storage.Active)
            {
                // Points are deleted from the highest index down, so removing one does not shift
                // the indices still to be visited.
                for (int i = Storage.MountingPointCount - 1; i >= 0; i--)
                {
                    Storage.DeleteMountingPoint(i);
                }
                Storage.UnmountMedia(true);
            }

            if (Storage.StoragePresent)
            {
                Storage.DeleteStorage(true);
            }
            IsMounted = false;

            if (FileWatcher != null)
            {
                FileWatcher.SetEnabled(false);
            }
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            Program.MainContext.RebuildMenu();
        }
    }

    /// <summary>
    /// Static, so no two vaults in this process create and mount storage through this method at the
    /// same time.
    /// </summary>
    private static object storageLock = new object();
    private void CreateStorage(int threadPoolSize)
    {
        // Set before the lock, so each attempt of the retry loop uses its own pool size.
        Storage.ThreadPoolSize = (uint)threadPoolSize;

        lock (storageLock)
        {
            AppHelper.LogDebug(StringTable.GetString(-231589265));
            Storage.CreateStorage();

            AppHelper.LogDebug(StringTable.GetString(-231589495));
            Storage.MountMedia(Program.Options.MountTimeout);
        }
    }

    private void CreateStorage()
    {
        try
        {
            // Gives ten threads per processor, capped so all vaults together stay at or below
            // 1000. With 8 processors and 20 vaults, 80*20=1600 exceeds 1000, so each vault gets
            // 1000/20=50.
            int poolSize = Environment.ProcessorCount * 10;
            if (Program.MainContext.Vaults.Count * poolSize > 1000)
            {
                poolSize = 1000 / Program.MainContext.Vaults.Count;
            }

            // The loop ends through the break on success, or through the rethrow once a size of 1
            // or below fails. A size that starts at 1 or below is tried only once.
            do
            {
                try
                {
                    CreateStorage(poolSize);
                    break;
                }
                catch (SEHException)
                {
                    // A native fault is retried with half the pool size after any partial storage
                    // is deleted, for example 50, 25, 12, 6, 3, 1. A failure at size 1 is
                    // rethrown.
                    if (poolSize <= 1)
                    {
                        throw;
                    }
                    if (Storage.StoragePresent)
                    {
                        Storage.DeleteStorage(true);
                    }
                    poolSize = poolSize / 2;
                }
                catch (ECBFSError cbfsError)
                {
                    // Only error code 8 is retried in the same halving way; any other code is
                    // rethrown at once.
                    if (cbfsError.ErrorCode != 8 || poolSize <= 1)
                        throw;
                    if (Storage.StoragePresent)
                    {
                        Storage.DeleteStorage(true);
                    }
                    poolSize = poolSize / 2;
                }
            } while (poolSize > 0);
        }
        catch (Exception ex)
        {
            // Errors end here: the thread logs them and deletes any storage, and MountVolume
            // detects the failure through StoragePresent.
            AppHelper.LogInfo(ex.ToString());
            if (Storage.StoragePresent)
            {
                Storage.DeleteStorage(true);
            }
        }
    }


    /// <summary>
    /// Every 10 seconds each cache flag is switched off and back on, which leaves the settings as
    /// they were. Aborting the thread in Unmount ends the loop without logging.
    /// </summary>
    private void vfsDriveRefreshWorker()
    {
        try
        {
            while (true)
            {
                Storage.FileCacheEnabled = !Storage.FileCacheEnabled;
                Storage.FileCacheEnabled = !Storage.FileCacheEnabled;
                Storage.MetaDataCacheEnabled = !Storage.MetaDataCacheEnabled;
                Storage.MetaDataCacheEnabled = !Storage.MetaDataCacheEnabled;
                Storage.NonexistentFilesCacheEnabled = !Storage.NonexistentFilesCacheEnabled;
                Storage.NonexistentFilesCacheEnabled = !Storage.NonexistentFilesCacheEnabled;

                Thread.Sleep(10000);
            }
        }
        catch (ThreadAbortException)
        {
        }
        catch (Exception e)
        {
            AppHelper.LogInfo(e.ToString());
        }
    }

    /// <summary>
    /// Requires a mounted vault. The check pass must succeed fully before the rename pass touches
    /// anything. An exception during the rename pass leaves the mode and the config unchanged.
    /// </summary>
    public bool ConvertFiles(Form form, ProgressForm progress, StringBuilder conversionLog)
    {
        ProgressContext context = new ProgressContext();
        context.Progress = progress;

        if (IsMounted)
        {
            Unmount();
        }
        else
        {
            throw new Exception(LocalizedResources.GetText93());
        }

        form.Invoke(new Action(context.ShowPreparing));
        conversionLog.AppendLine(StringTable.GetString(-231589487));

        Dictionary<string, long> properties = Directory.GetProperties(
            null, LocalPath(), SearchOption.AllDirectories, true);
        
        // The value read from the properties is doubled, since each of the two passes advances the
        // dialog through the tree once.
        context.Progress.TotalBytes = properties[StringTable.GetString(-231589449)] * 2L;
        form.Invoke(new Action(context.ShowFirstPass));
        conversionLog.AppendLine(StringTable.GetString(-231589437));

        bool success = CryptFolder(new DirectoryInfo(LocalPath()), form, context.Progress, conversionLog, true);
        if (!success)
        {
            Console.WriteLine();
            throw new Exception(LocalizedResources.GetText92());
        }

        form.Invoke(new Action(context.ShowSecondPass));
        conversionLog.AppendLine();
        conversionLog.AppendLine(StringTable.GetString(-231589420));
        bool result = CryptFolder(new DirectoryInfo(LocalPath()), form, context.Progress, conversionLog, false);

        // The mode flips after the rename pass. TransformName picks decrypt or encrypt by this
        // mode, so the next conversion runs the other way.
        Volume().SetDefaultMode(!Volume().IsDefaultMode());
        Volume().Save(ConfigFile());
        form.Invoke(new Action(MountHidden));

        return result;
    }

    /// <summary>
    /// Default mode decrypts names, any other mode encrypts them. Whatever the cryptor throws
    /// reaches CryptFolder, which then skips a file or keeps a folder's name.
    /// </summary>
    private string TransformName(string name)
    {
        if (Volume().IsDefaultMode())
        {
            return ActiveCryptor.DecryptName(name);
        }
        return ActiveCryptor.EncryptName(name);
    }

    public void OnWatchedChanged(object sender, FileSystemEventArgs e)
    {
    }

    public void OnWatchedRenamed(object sender, RenamedEventArgs e)
    {
    }

    public void OnMirrorChanged(object sender, FileSystemEventArgs e)
    {
    }

    public void OnMirrorRenamed(object sender, RenamedEventArgs e)
    {
    }

    /// <summary>
    /// Stores the fields, not the accessors, so session values from Program.Options are not saved.
    /// The password is written as empty unless keepPassword is set.
    /// </summary>
    public SerializableDictionary<string, object> SaveSettings()
    {
        SerializableDictionary<string, object> settings = new SerializableDictionary<string, object>();
        settings.Add(StringTable.GetString(-231596962), FormatVersion);
        settings.Add(StringTable.GetString(-231591199), _LocalPath);
        settings.Add(StringTable.GetString(-231591172), _DriveLetter);
        settings.Add(StringTable.GetString(-231591411), keepPassword ? _Password : string.Empty);
        settings.Add(StringTable.GetString(-231595582), _VolumeName);
        settings.Add(StringTable.GetString(-231591394), encryptNames);
        settings.Add(StringTable.GetString(-231589609), keepPassword);
        settings.Add(StringTable.GetString(-231589571), rememberSettings);
        settings.Add(StringTable.GetString(-231589555), forceNetworkMode);
        settings.Add(StringTable.GetString(-231589538), forceFixedMode);
        settings.Add(StringTable.GetString(-231589524), forceRemovableMode);
        settings.Add(StringTable.GetString(-231589508), useSystemMount);
        settings.Add(StringTable.GetString(-231589749), keyPath);
        return settings;
    }

    /// <summary>
    /// Normalizes the path, encrypts it only in default mode, and throws if the result names
    /// neither a file nor a folder under the vault.
    /// </summary>
    public string ResolvePath(string path)
    {
        string relative = NameEncoder.Normalize(path);
        if (Volume().IsDefaultMode())
        {
            relative = ActiveCryptor.EncryptPath(relative);
        }
        string fullPath = Path.Combine(LocalPath(), relative);
        if (!Directory.Exists(fullPath) && !File.Exists(fullPath))
        {
            throw new Exception(string.Format(StringTable.GetString(-231589732),
                fullPath, path, LocalPath(), DriveLetter(), Volume().IsDefaultMode()));
        }
        return fullPath;
    }

    /// <summary>
    /// The pattern and each mount's drive letter are normalized the same way. A mount with no drive
    /// letter never matches, and finding no match throws.
    /// </summary>
    public static CryptoMount FindByName(List<CryptoMount> mounts, string path)
    {
        NameFilter filter = new NameFilter();
        filter.Pattern = NameEncoder.NormalizeDriveLetter(path);
        CryptoMount found = mounts.FirstOrDefault(filter.Matches);
        if (found == null)
        {
            throw new Exception(string.Format(StringTable.GetString(-231589888), filter.Pattern));
        }
        return found;
    }

    public static List<string> GetNames(List<CryptoMount> mounts)
    {
        return mounts.Select(FormatName).ToList();
    }

    public static string JoinNames(List<CryptoMount> mounts, string separator)
    {
        var names = GetNames(mounts);
        // Aggregate without a seed throws on an empty list; for two names A and B and separator ",
        // " the result is "A, B".
        return names.Aggregate((current, next) => { return current + separator + next; });
    }

    /// <summary>
    /// Only format version 1 is read; any other version gives a mount with defaults. Missing local
    /// path or drive letter keys throw. Each later key is optional and keeps its default when it is
    /// missing or of the wrong type.
    /// </summary>
    public static CryptoMount FromSettings(SerializableDictionary<string, object> settings)
    {
        AppHelper.LogDebug(StringTable.GetString(-231589834));
        var mount = new CryptoMount();
        mount.FormatVersion = (int)settings[StringTable.GetString(-231596962)];
        if (mount.FormatVersion == 1)
        {
            mount._LocalPath = (string)settings[StringTable.GetString(-231591199)];
            mount._DriveLetter = (string)settings[StringTable.GetString(-231591172)];
            try { mount._Password = (string)settings[StringTable.GetString(-231591411)]; }
            catch (Exception) { }
            try { mount._VolumeName = (string)settings[StringTable.GetString(-231595582)]; }
            catch (Exception) { }
            try { mount.encryptNames = (bool)settings[StringTable.GetString(-231591394)]; }
            catch (Exception) { }
            try { mount.keepPassword = (bool)settings[StringTable.GetString(-231589609)]; }
            catch (Exception) { }
            try { mount.rememberSettings = (bool)settings[StringTable.GetString(-231589571)]; }
            catch (Exception) { }
            try { mount.forceNetworkMode = (bool)settings[StringTable.GetString(-231589555)]; }
            catch (Exception) { }
            try { mount.forceFixedMode = (bool)settings[StringTable.GetString(-231589538)]; }
            catch (Exception) { }
            try { mount.forceRemovableMode = (bool)settings[StringTable.GetString(-231589524)]; }
            catch (Exception) { }
            try { mount.useSystemMount = (bool)settings[StringTable.GetString(-231589508)]; }
            catch (Exception) { }
            try { mount.keyPath = (string)settings[StringTable.GetString(-231589749)]; }
            catch (Exception) { }
        }
        return mount;
    }

    private static string FormatName(CryptoMount mount)
    {
        return mount.DriveLetter() + StringTable.GetString(-231599247);
    }

    // The progress dialog's updates during ConvertFiles; each runs on the dialog's thread.
    private sealed class ProgressContext
    {
        public ProgressForm Progress;

        public void ShowPreparing()
        {
            Progress.detailLabel.Text = StringTable.GetString(-231589487);
            Progress.progressBar.Style = ProgressBarStyle.Marquee;
        }

        public void ShowFirstPass()
        {
            Progress.detailLabel.Text = StringTable.GetString(-231589437);
            Progress.progressBar.Style = ProgressBarStyle.Continuous;
        }

        public void ShowSecondPass()
        {
            Progress.detailLabel.Text = StringTable.GetString(-231589420);
        }
    }

    /// <summary>
    /// Holds the pattern, so Matches can serve as a method-group predicate for FirstOrDefault.
    /// </summary>
    private sealed class NameFilter
    {
        public string Pattern;

        public bool Matches(CryptoMount mount)
        {
            return !String.IsNullOrEmpty(mount.DriveLetter()) && NameEncoder.NormalizeDriveLetter(mount.DriveLetter()) == Pattern;
        }
    }

    /// <summary>
    /// Kind of storage the vault lives on; it selects characteristics and mount flags through
    /// StorageMapping.
    /// </summary>
    public enum StorageKind
    {
        Fixed = 0,
        Removable = 1,
        Network = 2,
    }
}
