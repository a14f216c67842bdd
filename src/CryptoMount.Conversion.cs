/*
 * Walks a vault folder recursively and either renames each file and subfolder through
 * TransformName or, in check mode, only opens each one to prove it could be renamed. CryptFolder
 * handles all files of a folder first, then each subfolder. A subfolder's contents are converted
 * by recursion before the subfolder itself is moved, so child paths stay valid while they are
 * processed. Each call shares one TransferContext among its entries, and the ProgressForm gets one
 * step per finished entry through form.Invoke. Failures are logged; in check mode they only clear
 * the result, while in convert mode the user chooses Abort, Retry or Ignore.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using DirectoryInfo = Alphaleonis.Win32.Filesystem.DirectoryInfo;
using Directory = Alphaleonis.Win32.Filesystem.Directory;
using File = Alphaleonis.Win32.Filesystem.File;
using FileInfo = Alphaleonis.Win32.Filesystem.FileInfo;
using Path = Alphaleonis.Win32.Filesystem.Path;

public partial class CryptoMount
{
    /// <summary>
    /// Stops a conversion walk. CryptFolder rethrows it past its per-entry handlers, both when the
    /// progress dialog is no longer visible and when the user picks Abort.
    /// </summary>
    public sealed class MountException : Exception
    {
        public MountException() { }
        public MountException(string message) : base(message) { }
        public MountException(string message, Exception exception) : base(message, exception) { }
    }

    /// <summary>
    /// State shared by all entries of one CryptFolder call: the owning mount, used to strip the
    /// vault root from shown paths, and the dialog that counts the steps.
    /// </summary>
    private sealed class TransferContext
    {
        public CryptoMount Owner;
        public ProgressForm Progress;

        // Each finished entry, file or folder, counts one step; both passes walk every entry.
        public void AdvanceFile()
        {
            Progress.AddProgressInt(1);
        }

        public void AdvanceDirectory()
        {
            Progress.AddProgressInt(1);
        }
    }

    /// <summary>
    /// Binds one file to the shared context, so a parameterless ShowCurrent can be marshalled to
    /// the dialog thread through form.Invoke.
    /// </summary>
    private sealed class FileTransfer
    {
        public TransferContext Context;
        public FileInfo File;

        public void ShowCurrent()
        {
            // Shows the path relative to the vault root. Replace removes every occurrence of
            // LocalPath() in the name, not only a leading one.
            Context.Progress.statusLabel.Text = File.FullName.Replace(Context.Owner.LocalPath(), String.Empty);
        }
    }

    /// <summary>
    /// Directory counterpart of FileTransfer, shown the same way while a subfolder is checked or
    /// converted.
    /// </summary>
    private sealed class DirectoryTransfer
    {
        public TransferContext Context;
        public DirectoryInfo Directory;

        public void ShowCurrent()
        {
            Context.Progress.statusLabel.Text = Directory.FullName.Replace(Context.Owner.LocalPath(), String.Empty);
        }
    }

    /// <summary>
    /// Returns true only if no entry in this folder or any subfolder failed. checkOnly selects the
    /// dry pass (exclusive open) or the real pass (rename). A MountException ends the whole walk.
    /// </summary>
    private bool CryptFolder(DirectoryInfo folder, Form form, ProgressForm progress, StringBuilder conversionLog, bool checkOnly)
    {
        var success = true;
        TransferContext context = new TransferContext();
        context.Progress = progress;
        context.Owner = this;
        // retry is set by the Retry button and read both by the do-while condition and by the
        // finally block, which skips the progress step so that a retried entry is counted once.
        bool retry = false;
        FileStream stream = null;

        // The list is taken before any rename, so a renamed file is not met again in this loop.
        var files = folder.GetFiles();

        foreach (var file in files)
        {
            FileTransfer transfer = new FileTransfer();
            transfer.Context = context;
            transfer.File = file;
            // Closing the progress dialog cancels the walk; the test runs before each entry.
            if (!context.Progress.Visible)
            {
                throw new MountException();
            }

            do
            {
                try
                {
                    retry = false;
                    // The vault's config file and one further fixed name are left as they are;
                    // continue jumps to the while test with retry false.
                    if (transfer.File.FullName == Path.GetFullPath(ConfigFile())) continue;
                    if (transfer.File.Name.Equals(StringTable.GetString(-231600013))) continue;

                    string path = transfer.File.FullName;
                    string newPath;
                    try
                    {
                        // If the full name cannot be transformed, the name without its extension
                        // is tried. If that also fails, the file is skipped. Note that continue
                        // inside do-while jumps to the condition, and retry is false here, so the
                        // loop moves to the next file.
                        newPath = folder.FullName + System.IO.Path.DirectorySeparatorChar + TransformName(transfer.File.Name);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            newPath = folder.FullName + System.IO.Path.DirectorySeparatorChar + TransformName(System.IO.Path.GetFileNameWithoutExtension(transfer.File.Name));
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }

                    try
                    {
                        // Display and log errors are swallowed here, so they cannot count as a
                        // failure of the entry itself.
                        form.Invoke(new Action(transfer.ShowCurrent));
                        if (checkOnly)
                        {
                            conversionLog.AppendLine(StringTable.GetString(-231589384) + transfer.File.FullName.Replace(LocalPath(), String.Empty));
                        }
                        else
                        {
                            conversionLog.AppendLine(StringTable.GetString(-231589385) + transfer.File.FullName.Replace(LocalPath(), String.Empty));
                        }
                    }
                    catch (Exception) { };

                    // Unless removable mode is forced, a target path of 261 characters or more
                    // raises PathTooLongException, which the general handler below treats like any
                    // other failure. For example, a 255-character folder plus a separator plus a
                    // 6-character new name gives 262 and is refused.
                    if (!ForceRemovableMode() && newPath.Length >= 261)
                    {
                        throw new PathTooLongException();
                    }
                    if (checkOnly)
                    {
                        // Opening read-write with no sharing proves that nothing else holds the
                        // file; this pass changes nothing on disk.
                        stream = File.Open(path,
                            Alphaleonis.Win32.Filesystem.FileMode.Open,
                            Alphaleonis.Win32.Filesystem.FileAccess.ReadWrite,
                            Alphaleonis.Win32.Filesystem.FileShare.None);
                        stream.Close();
                    }
                    else
                    {
                        // The file stays in the same folder; only its name changes.
                        File.Move(path, newPath);
                    }
                }
                catch (ThreadAbortException)
                {
                    // Aborts and cancellations are not per-entry failures; rethrowing them ends
                    // the whole walk, including every recursive caller.
                    throw;
                }
                catch (MountException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Every other failure goes both to the user-facing conversion log and to the
                    // application log.
                    conversionLog.AppendLine(ex.Message);
                    AppHelper.LogInfo(ex.ToString());
                    // In check mode the walk goes on and only the result turns false, so the first
                    // pass lists every problem before ConvertFiles refuses to continue.
                    if (checkOnly)
                    {
                        try
                        {
                            // stream may still be null, or already closed, at this point; any
                            // error from Close is ignored.
                            stream.Close();
                        }
                        catch (Exception) { }
                        success = false;
                    }
                    else
                    {
                        // Button2, which is Retry in this button set, is the default, so pressing
                        // Enter retries the entry.
                        DialogResult result = MessageBox.Show(
                                string.Format(LocalizedResources.GetText141(), transfer.File.FullName.Replace(LocalPath(), String.Empty), ex.Message),
                                LocalizedResources.GetText46(),
                                MessageBoxButtons.AbortRetryIgnore,
                                MessageBoxIcon.Hand,
                                MessageBoxDefaultButton.Button2);
                        if (result == DialogResult.Abort)
                        {
                            // Abort wraps the cause in a MountException, which the handlers above
                            // and every recursive caller pass on.
                            throw new MountException(LocalizedResources.GetText4(), ex);
                        }
                        if (result == DialogResult.Retry)
                        {
                            retry = true;
                        }
                        else if (result == DialogResult.Ignore)
                        {
                            // Ignore leaves the file under its old name and marks the walk as not
                            // fully successful.
                            success = false;
                        }
                    }
                }
                finally
                {
                    // processedCount is static, so it counts attempts across every mount and every
                    // recursion level, retries included.
                    processedCount++;
                    if (!retry)
                    {
                        form.Invoke(new Action(context.AdvanceFile));
                    }
                }
            } while (retry);
        }

        // Subfolders come only after every file of this folder has been handled.
        DirectoryInfo[] directories = folder.GetDirectories();
        foreach (DirectoryInfo directory in directories)
        {
            DirectoryTransfer transfer = new DirectoryTransfer();
            transfer.Context = context;
            transfer.Directory = directory;
            if (!context.Progress.Visible)
            {
                throw new MountException();
            }

            // A Retry after a failed rename must not convert the contents a second time.
            bool contentsConverted = false;
            do
            {
                try
                {
                    retry = false;
                    string path = transfer.Directory.FullName;
                    string newPath;
                    try
                    {
                        newPath = folder.FullName + System.IO.Path.DirectorySeparatorChar + TransformName(transfer.Directory.Name);
                    }
                    catch (Exception)
                    {
                        // A subfolder whose name cannot be transformed keeps its path: its
                        // contents are still converted and the move is skipped.
                        newPath = path;
                    }

                    try
                    {
                        form.Invoke(new Action(transfer.ShowCurrent));
                        if (checkOnly)
                        {
                            conversionLog.AppendLine(StringTable.GetString(-231589384) + transfer.Directory.FullName.Replace(LocalPath(), String.Empty));
                        }
                        else
                        {
                            conversionLog.AppendLine(StringTable.GetString(-231589385) + transfer.Directory.FullName.Replace(LocalPath(), String.Empty));
                        }
                    }
                    catch (Exception) { };

                    if (!ForceRemovableMode() && newPath.Length >= 261)
                    {
                        throw new PathTooLongException();
                    }

                    if (checkOnly)
                    {
                        // Opening the folder with Delete rights and backup semantics, which a
                        // directory handle needs, checks that it could be renamed. The handle is
                        // closed at once.
                        using (File.CreateInternal(path,
                            Alphaleonis.Win32.Filesystem.FileMode.Open,
                            Alphaleonis.Win32.Filesystem.FileSystemRights.Delete,
                            Alphaleonis.Win32.Filesystem.FileShare.ReadWrite,
                            Alphaleonis.Win32.Filesystem.FileOptions.BackupSemantics,
                            null))
                        {
                        }
                        // Recursion uses the subfolder's current path; success is ANDed, so any
                        // failing descendant makes this call return false.
                        success &= CryptFolder(transfer.Directory, form, context.Progress, conversionLog, checkOnly);
                    }
                    else
                    {
                        if (!contentsConverted)
                        {
                            // Contents are converted while the folder still has its old name; only
                            // then is the folder itself moved.
                            success &= CryptFolder(new DirectoryInfo(path), form, context.Progress, conversionLog, checkOnly);
                            contentsConverted = true;
                        }
                        // When the name could not be transformed, newPath equals path and no move
                        // takes place.
                        if (path != newPath)
                        {
                            Directory.Move(path, newPath);
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (MountException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    conversionLog.AppendLine(StringTable.GetString(-231589607) + ex.Message);
                    AppHelper.LogInfo(ex.ToString());
                    if (checkOnly)
                    {
                        success = false;
                    }
                    else
                    {
                        DialogResult result = MessageBox.Show(
                                string.Format(LocalizedResources.GetText142(), transfer.Directory.FullName.Replace(LocalPath(), String.Empty), ex.Message),
                                LocalizedResources.GetText46(),
                                MessageBoxButtons.AbortRetryIgnore,
                                MessageBoxIcon.Hand,
                                MessageBoxDefaultButton.Button2);
                        if (result == DialogResult.Abort)
                        {
                            throw new MountException(LocalizedResources.GetText4(), ex);
                        }
                        if (result == DialogResult.Retry)
                        {
                            retry = true;
                        }
                        else if (result == DialogResult.Ignore)
                        {
                            success = false;
                        }
                    }
                }
                finally
                {
                    processedCount++;
                    if (!retry)
                    {
                        form.Invoke(new Action(context.AdvanceDirectory));
                    }
                }
            } while (retry);
        }

        return success;
    }
}
