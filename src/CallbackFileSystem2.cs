/*
 * Serves the driver's callbacks for one vault by turning each request into ordinary file
 * operations on the vault folder. The constructor wires every hook. Each hook maps the drive path
 * through MapPath, acts on the mapped file or folder, and then invalidates that path in Caching so
 * later info and listings see the change. Open handles share one OpenFileEntry kept in the
 * driver's UserContext and counted in Session.OpenFiles. Its FileStream is read and written
 * through the header-aware ReadHeader and WriteFile helpers. A directory listing keeps its
 * FilteredEntryEnumerator in the enumeration's UserContext until CloseEnumeration releases it.
 */
using System;
using System.IO;
using System.Linq;
using CallbackFS;
using RenteVia.Properties;
using FileSystemEntryInfo = Alphaleonis.Win32.Filesystem.FileSystemEntryInfo;
using FileSystemRights = Alphaleonis.Win32.Filesystem.FileSystemRights;

/// <summary>
/// The encrypted drive of one vault. The driver calls the hooks assigned in the constructor with
/// paths inside the drive ("\dir\file.txt"); MapPath maps them into the vault folder, each name
/// encrypted when the vault encrypts names. A file on disk is its header (the file's own IV)
/// followed by the content, encrypted at any offset, so the drive's end of file is the disk length
/// less the header.
/// </summary>
public sealed class CallbackFileSystem2 : CallbackFileSystem
{
    /// <summary>
    /// Sector size reported to the driver. GetVolumeSize divides the host drive's byte counts by
    /// it.
    /// </summary>
    private const int SectorSize = 512;

    private readonly CryptoMount mount;
    /// <summary>
    /// Cache of on-disk entry info keyed by mapped path. Every hook that changes a file invalidates
    /// its path here.
    /// </summary>
    public readonly FileInfoCache Caching;
    /// <summary>
    /// Holds the open-handle listing that OpenFile, CreateFile and CloseFile maintain.
    /// </summary>
    public readonly VolumeSession Session;

    /// <summary>
    /// Hooks must be assigned before the drive is mounted, because the driver calls them through
    /// these delegates.
    /// </summary>
    public CallbackFileSystem2(CryptoMount mount)
    {
        this.mount = mount;
        this.Caching = new FileInfoCache(this);
        this.Session = new VolumeSession(mount.LocalPath());

        this.OnGetVolumeSize = this.GetVolumeSize;
        this.OnGetVolumeLabel = this.GetVolumeLabel;
        this.OnGetVolumeId = this.GetVolumeId;
        this.OnCreateFile = this.CreateFile;
        this.OnOpenFile = this.OpenFile;
        this.OnCloseFile = this.CloseFile;
        this.OnGetFileInfo = this.GetFileInfo;
        this.OnEnumerateDirectory = this.EnumerateDirectory;
        this.OnCloseDirectoryEnumeration = this.CloseEnumeration;
        this.OnSetAllocationSize = this.SetAllocationSize;
        this.OnSetEndOfFile = this.SetEndOfFile;
        this.OnSetFileAttributes = this.SetFileAttributes;
        this.OnCanFileBeDeleted = this.CanFileBeDeleted;
        this.OnDeleteFile = this.DeleteFile;
        this.OnRenameOrMoveFile = this.RenameOrMoveFile;
        this.OnReadFile = this.ReadFile;
        this.OnWriteFile = this.WriteFile;
        this.OnIsDirectoryEmpty = this.IsDirectoryEmpty;
    }

    public CryptoHelper GetCryptServices()
    {
        return this.mount.ActiveCryptor;
    }

    public CryptorSettings GetCryptOptions()
    {
        return this.mount.Volume();
    }

    /// <summary>
    /// The vault folder; FileInfoCache strips it from paths.
    /// </summary>
    public string RootPath()
    {
        return this.mount.LocalPath();
    }

    public string MapPath(string fileName)
    {
        // Both separator kinds are trimmed at the ends, so "\dir\a.txt" becomes "dir\a.txt" before
        // mapping.
        string relative = fileName.Trim('\\', '/');
        if (relative.Length == 0)
        {
            // The drive root itself ("\" or an empty name) maps to the vault folder with nothing
            // encrypted.
            return this.RootPath();
        }
        if (this.GetCryptOptions().IsDefaultMode())
        {
            // In this mode each segment is encrypted separately and the separators stay, so the
            // folder structure on disk mirrors the drive.
            relative = this.GetCryptServices().EncryptPath(relative);
        }
        return Path.Combine(this.RootPath(), relative.Replace('\\', Path.DirectorySeparatorChar));
    }

    /// <summary>
    /// Writes data encrypted as the plain bytes at offset. A stream shorter than the header (a new
    /// file) first gets a new header. The caller's array is left as it is. The write reaches the
    /// disk at once, so file info taken while the file is open gives its size.
    /// </summary>
    public void WriteFile(FileStream stream, byte[] data, long offset)
    {
        // This may write a fresh header into an empty stream, so the content is always placed
        // behind a valid header.
        byte[] header = this.ReadHeader(stream);
        byte[] buffer = (byte[])data.Clone();
        // The transform is applied to a copy, and offset is the plain position after the header.
        this.GetCryptServices().TransformContent(header, offset, buffer, 0, buffer.Length);
        // Content byte 0 lives at disk byte 16 (FileHeaderLength), so every drive offset shifts by
        // the header.
        stream.Position = CryptoHelper.FileHeaderLength + offset;
        stream.Write(buffer, 0, buffer.Length);
        stream.Flush();
    }

    private byte[] ReadHeader(FileStream stream)
    {
        byte[] header = new byte[CryptoHelper.FileHeaderLength];
        // The header is always read or written at the start of the file, whatever position the
        // caller left.
        stream.Position = 0;
        if (stream.Length < header.Length)
        {
            // A stream shorter than the header holds no valid IV, so a new random header replaces
            // whatever partial bytes are there.
            header = this.GetCryptServices().CreateFileHeader();
            stream.Write(header, 0, header.Length);
        }
        else
        {
            stream.Read(header, 0, header.Length);
        }
        return header;
    }

    /// <summary>
    /// Growing writes encrypted zeros, so the new part reads as zeros.
    /// </summary>
    private void Resize(FileStream stream, long endOfFile)
    {
        // Ensures a header exists, so the length computed next is never negative.
        this.ReadHeader(stream);
        long length = stream.Length - CryptoHelper.FileHeaderLength;
        if (endOfFile < length)
        {
            // Shrinking cuts the disk file at header plus the new end.
            stream.SetLength(CryptoHelper.FileHeaderLength + endOfFile);
        }
        // Growing writes zeros in steps of at most 64 KiB. For example, going from 10 to 150000
        // bytes writes 65536 bytes at 10, 65536 at 65546 and 18918 at 131082.
        for (; length < endOfFile; length += 65536)
        {
            this.WriteFile(stream, new byte[Math.Min(65536, endOfFile - length)], length);
        }
    }

    private static void Describe(FileSystemEntryInfo info, ref DateTime creationTime, ref DateTime lastAccessTime, ref DateTime lastWriteTime, ref long endOfFile, ref long allocationSize, ref uint fileAttributes)
    {
        creationTime = info.CreationTime;
        lastAccessTime = info.LastAccessTime;
        lastWriteTime = info.LastWriteTime;
        // A directory reports size 0. A file reports its disk size less the header, clamped at 0,
        // so 116 bytes on disk give 100 and a header-only file gives 0.
        endOfFile = info.IsDirectory ? 0 : Math.Max(info.FileSize - CryptoHelper.FileHeaderLength, 0);
        // Allocation is reported equal to the end of file because space is never reserved ahead.
        allocationSize = endOfFile;
        fileAttributes = (uint)info.Attributes;
    }

    // The driver passes a time that is to stay unchanged as zero (1601-01-01 or earlier).
    private static bool IsSet(DateTime time)
    {
        return time.Year > 1601;
    }

    private void GetVolumeSize(CallbackFileSystem sender, ref long totalNumberOfSectors, ref long numberOfFreeSectors)
    {
        DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(this.RootPath())));
        // Sizes come from the host drive holding the vault folder, so free space on the vault
        // drive is that drive's free space.
        totalNumberOfSectors = drive.TotalSize / SectorSize;
        numberOfFreeSectors = drive.AvailableFreeSpace / SectorSize;
    }

    private void GetVolumeLabel(CallbackFileSystem sender, ref string volumeLabel)
    {
        // The label is the vault folder's own name.
        volumeLabel = Path.GetFileName(this.RootPath());
    }

    private void GetVolumeId(CallbackFileSystem sender, ref uint volumeId)
    {
        // A negative hash wraps to a large unsigned value through the cast.
        volumeId = (uint)this.RootPath().GetHashCode();
    }

    private void CreateFile(CallbackFileSystem sender, string fileName, uint desiredAccess, uint fileAttributes, uint shareMode, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo)
    {
        string path = this.MapPath(fileName);
        // The requested access and share mode are kept with the entry.
        OpenFileEntry entry = new OpenFileEntry((FileSystemRights)desiredAccess, (Alphaleonis.Win32.Filesystem.FileShare)shareMode);
        if ((fileAttributes & (uint)FileAttributes.Directory) != 0)
        {
            // A folder gets no stream, which is how other hooks tell folders apart from files.
            Directory.CreateDirectory(path);
        }
        else
        {
            // CreateNew throws if the mapped file already exists. Sharing allows other handles and
            // deletion while the file is open.
            entry.Stream = new FileStream(path, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
            // Writes the new header at once, so a just-created file is 16 bytes on disk and 0
            // bytes on the drive.
            this.ReadHeader(entry.Stream);
            // Zero attributes means none were given, so the file keeps its defaults.
            if (fileAttributes != 0)
            {
                File.SetAttributes(path, (FileAttributes)fileAttributes);
            }
        }
        this.Caching.Invalidate(path);
        fileInfo.UserContext = entry;
        // Listing the entry here lets CloseFile count down to the last handle.
        this.Session.OpenFiles.Add(entry);
    }

    /// <summary>
    /// Every handle of a file shares one entry (and one stream): it is listed in Session.OpenFiles
    /// once per open handle. A folder's entry has no stream.
    /// </summary>
    private void OpenFile(CallbackFileSystem sender, string fileName, uint desiredAccess, uint fileAttributes, uint shareMode, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo)
    {
        // A UserContext set by an earlier open means the file is already open, so its entry and
        // stream are reused.
        OpenFileEntry entry = fileInfo.UserContext as OpenFileEntry;
        if (entry == null)
        {
            string path = this.MapPath(fileName);
            entry = new OpenFileEntry((FileSystemRights)desiredAccess, (Alphaleonis.Win32.Filesystem.FileShare)shareMode);
            // Only an existing file gets a stream. A folder, or a name that is missing on disk,
            // gets an entry without one.
            if (File.Exists(path))
            {
                bool readOnly = (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0;
                // A read-only file is opened for reading only, since asking for write access on it
                // would fail.
                entry.Stream = new FileStream(path, FileMode.Open, readOnly ? FileAccess.Read : FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
            }
            fileInfo.UserContext = entry;
        }
        this.Session.OpenFiles.Add(entry);
    }

    private void CloseFile(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo)
    {
        OpenFileEntry entry = (OpenFileEntry)fileInfo.UserContext;
        // Removes one listing for this handle. The stream is closed only when no other handle
        // still lists the entry.
        this.Session.OpenFiles.Remove(entry);
        if (!this.Session.OpenFiles.Contains(entry))
        {
            if (entry.Stream != null)
            {
                entry.Stream.Close();
            }
            // Clearing the context makes the next OpenFile build a new entry and stream.
            fileInfo.UserContext = null;
        }
    }

    private void GetFileInfo(CallbackFileSystem sender, string fileName, ref bool fileExists, ref DateTime creationTime, ref DateTime lastAccessTime, ref DateTime lastWriteTime, ref long endOfFile, ref long allocationSize, ref long fileId, ref uint fileAttributes)
    {
        FileSystemEntryInfo info = this.Caching.GetInfo(this.MapPath(fileName));
        // A null from the cache means the mapped entry does not exist, and the other outputs are
        // left as the driver passed them.
        fileExists = info != null;
        if (fileExists)
        {
            Describe(info, ref creationTime, ref lastAccessTime, ref lastWriteTime, ref endOfFile, ref allocationSize, ref fileAttributes);
        }
    }

    /// <summary>
    /// Returns one entry per call, with its plain name. Entries whose name does not decrypt (files
    /// that are not the vault's) and, while hideDotResources is on, names starting with a dot are
    /// left out.
    /// </summary>
    private void EnumerateDirectory(CallbackFileSystem sender, CbFsFileInfo directoryInfo, CbFsDirectoryEnumerationInfo enumerationInfo, string mask, bool restart, ref bool fileFound, ref string fileName, ref DateTime creationTime, ref DateTime lastAccessTime, ref DateTime lastWriteTime, ref long endOfFile, ref long allocationSize, ref long fileId, ref uint fileAttributes)
    {
        if (restart)
        {
            // A restart drops the old enumerator so the listing begins again from the first entry.
            this.CloseEnumeration(sender, directoryInfo, enumerationInfo);
        }
        FilteredEntryEnumerator enumerator = enumerationInfo.UserContext as FilteredEntryEnumerator;
        if (enumerator == null)
        {
            // The enumerator is created on the first call and kept in the enumeration's context
            // for the following calls.
            enumerator = new FilteredEntryEnumerator(this, this.MapPath(directoryInfo.FileName), mask);
            enumerationInfo.UserContext = enumerator;
        }
        FileSystemEntryInfo entry;
        // fileFound takes each result of TryMoveNext, so when the entries run out it ends false
        // and the driver stops asking.
        while (fileFound = enumerator.TryMoveNext(out entry))
        {
            string name = entry.FileName;
            if (this.GetCryptOptions().IsDefaultMode())
            {
                try
                {
                    // Names that do not decrypt throw and are skipped, so foreign files in the
                    // vault folder stay hidden.
                    name = this.GetCryptServices().DecryptName(name);
                }
                catch (Exception)
                {
                    continue;
                }
            }
            if (Settings.Default.hideDotResources && name.StartsWith("."))
            {
                continue;
            }
            fileName = name;
            Describe(entry, ref creationTime, ref lastAccessTime, ref lastWriteTime, ref endOfFile, ref allocationSize, ref fileAttributes);
            return;
        }
    }

    private void CloseEnumeration(CallbackFileSystem sender, CbFsFileInfo directoryInfo, CbFsDirectoryEnumerationInfo enumerationInfo)
    {
        FilteredEntryEnumerator enumerator = enumerationInfo.UserContext as FilteredEntryEnumerator;
        if (enumerator != null)
        {
            enumerator.Release();
        }
        enumerationInfo.UserContext = null;
    }

    // Space is not reserved ahead: only the end of file changes the length on disk.
    private void SetAllocationSize(CallbackFileSystem sender, CbFsFileInfo fileInfo, long allocationSize)
    {
    }

    private void SetEndOfFile(CallbackFileSystem sender, CbFsFileInfo fileInfo, long endOfFile)
    {
        // The stream of the entry opened for this file is grown with encrypted zeros or truncated.
        this.Resize(((OpenFileEntry)fileInfo.UserContext).Stream, endOfFile);
        this.Caching.Invalidate(this.MapPath(fileInfo.FileName));
    }

    private void SetFileAttributes(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, uint fileAttributes)
    {
        string path = this.MapPath(fileInfo.FileName);
        // Zero attributes leave the current attributes unchanged.
        if (fileAttributes != 0)
        {
            File.SetAttributes(path, (FileAttributes)fileAttributes);
        }
        if (IsSet(creationTime))
        {
            Directory.SetCreationTime(path, creationTime);
        }
        if (IsSet(lastAccessTime))
        {
            Directory.SetLastAccessTime(path, lastAccessTime);
        }
        if (IsSet(lastWriteTime))
        {
            Directory.SetLastWriteTime(path, lastWriteTime);
        }
        this.Caching.Invalidate(path);
    }

    // Whether a folder is empty the driver asks through IsDirectoryEmpty.
    private void CanFileBeDeleted(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo, ref bool canBeDeleted)
    {
        canBeDeleted = true;
    }

    private void DeleteFile(CallbackFileSystem sender, CbFsFileInfo fileInfo)
    {
        string path = this.MapPath(fileInfo.FileName);
        // Directory.Delete here removes only an empty folder.
        if (Directory.Exists(path))
        {
            Directory.Delete(path);
        }
        else
        {
            File.Delete(path);
        }
        this.Caching.Invalidate(path);
    }

    // A file already at the new name is replaced.
    private void RenameOrMoveFile(CallbackFileSystem sender, CbFsFileInfo fileInfo, string newFileName)
    {
        string from = this.MapPath(fileInfo.FileName);
        string to = this.MapPath(newFileName);
        if (Directory.Exists(from))
        {
            // Folders are moved whole. The mapped names inside them need no change, because each
            // segment is encrypted separately.
            Directory.Move(from, to);
        }
        else
        {
            // File.Move fails when the target exists, so the old target is deleted first to allow
            // replacement.
            if (File.Exists(to))
            {
                File.Delete(to);
            }
            File.Move(from, to);
        }
        // Both the old and the new path change, so both are dropped from the cache.
        this.Caching.Invalidate(from);
        this.Caching.Invalidate(to);
    }

    private void ReadFile(CallbackFileSystem sender, CbFsFileInfo fileInfo, long position, byte[] buffer, int bytesToRead, ref int bytesRead)
    {
        FileStream stream = ((OpenFileEntry)fileInfo.UserContext).Stream;
        bytesRead = 0;
        // A file of header length or less has no content, so the read returns 0 bytes.
        if (stream.Length <= CryptoHelper.FileHeaderLength)
        {
            return;
        }
        byte[] header = this.ReadHeader(stream);
        stream.Position = CryptoHelper.FileHeaderLength + position;
        // A read near the end can return fewer bytes than asked, and only those bytes are
        // decrypted.
        bytesRead = stream.Read(buffer, 0, bytesToRead);
        this.GetCryptServices().TransformContent(header, position, buffer, 0, bytesRead);
    }

    // Writing past the end first fills the gap, so it reads as zeros.
    private void WriteFile(CallbackFileSystem sender, CbFsFileInfo fileInfo, long position, byte[] buffer, int bytesToWrite, ref int bytesWritten)
    {
        FileStream stream = ((OpenFileEntry)fileInfo.UserContext).Stream;
        // For example, with 100 content bytes a write at position 200 first grows the content to
        // 200 bytes, so bytes 100 to 199 read as zeros.
        if (position > stream.Length - CryptoHelper.FileHeaderLength)
        {
            this.Resize(stream, position);
        }
        byte[] data = new byte[bytesToWrite];
        // Only bytesToWrite bytes are taken, because the driver's buffer can be larger than the
        // request.
        Array.Copy(buffer, data, bytesToWrite);
        this.WriteFile(stream, data, position);
        bytesWritten = bytesToWrite;
        // The size on disk may have changed, so cached info for the file is dropped.
        this.Caching.Invalidate(this.MapPath(fileInfo.FileName));
    }

    private void IsDirectoryEmpty(CallbackFileSystem sender, CbFsFileInfo directoryInfo, string fileName, ref bool isEmpty)
    {
        // Counts raw entries on disk, including ones the listing hides such as names that do not
        // decrypt or, when hideDotResources is on, names starting with a dot.
        isEmpty = !Directory.EnumerateFileSystemEntries(this.MapPath(fileName)).Any();
    }
}
