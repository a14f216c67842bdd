// Stand-in for the AlphaFS library (Alphaleonis.Win32.Filesystem) over System.IO: a folder entry as
// a listing reports it, and the enumerator that lists a folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace Alphaleonis.Win32.Filesystem
{
    // A snapshot of one entry, taken when it was read. Times are local, FileSize is 0 for a folder.
    public sealed class FileSystemEntryInfo
    {
        internal FileSystemEntryInfo(FileSystemInfo info)
        {
            this.FileName = info.Name;
            this.Attributes = info.Attributes;
            this.FileSize = info is System.IO.FileInfo file ? file.Length : 0;
            this.CreationTime = info.CreationTime;
            this.LastAccessTime = info.LastAccessTime;
            this.LastWriteTime = info.LastWriteTime;
        }

        public string FileName { get; }

        public FileAttributes Attributes { get; }

        public long FileSize { get; }

        public DateTime CreationTime { get; }

        public DateTime LastAccessTime { get; }

        public DateTime LastWriteTime { get; }

        public bool IsDirectory { get { return (this.Attributes & FileAttributes.Directory) != 0; } }

        public bool IsFile { get { return !this.IsDirectory; } }
    }

    // Lists the entries of a folder matching a pattern, given as one path ending in the pattern
    // (folder\*.*). "." and ".." are not listed. A missing folder throws on the first MoveNext.
    public sealed class FileSystemEntryEnumerator : IDisposable
    {
        private readonly string folder;
        private readonly string pattern;
        private IEnumerator<FileSystemInfo> entries;

        public FileSystemEntryEnumerator(string path)
        {
            int split = path.LastIndexOfAny(new[] { '\\', '/' });
            this.folder = split < 0 ? "." : path.Substring(0, split + 1);
            this.pattern = path.Substring(split + 1);
        }

        public FileSystemEntryInfo Current { get; private set; }

        public bool MoveNext()
        {
            if (this.entries == null)
            {
                this.entries = new System.IO.DirectoryInfo(this.folder).EnumerateFileSystemInfos(this.pattern).GetEnumerator();
            }
            bool more = this.entries.MoveNext();
            this.Current = more ? new FileSystemEntryInfo(this.entries.Current) : null;
            return more;
        }

        public void Dispose()
        {
            if (this.entries != null)
            {
                this.entries.Dispose();
            }
        }
    }
}
