using System;

public partial class CryptoMount
{
    /// <summary>
    /// Stored as the version key in saved settings. FromSettings reads fields only when this is 1.
    /// </summary>
    public int FormatVersion = 1;
    private string keyPath;

    private bool forceNetworkMode;
    private bool forceFixedMode;
    private bool forceRemovableMode;
    private bool useSystemMount;

    /// <summary>
    /// These three options default to true for new mounts and for settings that lack the keys.
    /// </summary>
    public bool encryptNames = true;
    public bool keepPassword = true;
    public bool rememberSettings = true;

    public CallbackFileSystem2 Storage;
    public StorageKind CurrentStorageKind;

    // The progress dialog's updates during ConvertFiles; each runs on the dialog's thread.
    private sealed partial class ProgressContext
    {
        public void ShowPreparing()
        {
            Context.detailLabel.Text = StringTable.GetString(-231589487);
            Context.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        }

        public void ShowFirstPass()
        {
            Context.detailLabel.Text = StringTable.GetString(-231589437);
            Context.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
        }

        public void ShowSecondPass()
        {
            Context.detailLabel.Text = StringTable.GetString(-231589420);
        }
    }

    // Each finished entry, file or folder, counts one step; both passes walk every entry.
    private sealed partial class TransferContext
    {
        public void AdvanceFile()
        {
            Progress.AddProgressInt(1);
        }

        public void AdvanceDirectory()
        {
            Progress.AddProgressInt(1);
        }
    }

    private sealed partial class FileTransfer
    {
        public void ShowCurrent()
        {
            Context.Progress.statusLabel.Text = File.FullName.Replace(Context.Owner.LocalPath(), String.Empty);
        }
    }

    private sealed partial class DirectoryTransfer
    {
        public void ShowCurrent()
        {
            Context.Progress.statusLabel.Text = Directory.FullName.Replace(Context.Owner.LocalPath(), String.Empty);
        }
    }

    private sealed partial class NameFilter
    {
        public bool Matches(CryptoMount mount)
        {
            return !String.IsNullOrEmpty(mount.DriveLetter()) && NameEncoder.NormalizeDriveLetter(mount.DriveLetter()) == Pattern;
        }
    }
}
