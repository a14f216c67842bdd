// Stand-in for the AlphaFS library (Alphaleonis.Win32.Filesystem) over System.IO: DirectoryInfo and
// FileInfo, each wrapping its System.IO counterpart.
using System;

namespace Alphaleonis.Win32.Filesystem
{
    public sealed class DirectoryInfo
    {
        private readonly System.IO.DirectoryInfo info;

        public DirectoryInfo(string path)
        {
            this.info = new System.IO.DirectoryInfo(path);
        }

        private DirectoryInfo(System.IO.DirectoryInfo info)
        {
            this.info = info;
        }

        public string FullName { get { return this.info.FullName; } }

        public string Name { get { return this.info.Name; } }

        // Null for a root folder.
        public DirectoryInfo Parent
        {
            get { return this.info.Parent == null ? null : new DirectoryInfo(this.info.Parent); }
        }

        public FileInfo[] GetFiles()
        {
            return Array.ConvertAll(this.info.GetFiles(), f => new FileInfo(f));
        }

        public DirectoryInfo[] GetDirectories()
        {
            return Array.ConvertAll(this.info.GetDirectories(), d => new DirectoryInfo(d));
        }

        // The path as given, as System.IO.DirectoryInfo shows it.
        public override string ToString()
        {
            return this.info.ToString();
        }
    }

    public sealed class FileInfo
    {
        private readonly System.IO.FileInfo info;

        internal FileInfo(System.IO.FileInfo info)
        {
            this.info = info;
        }

        public string FullName { get { return this.info.FullName; } }

        public string Name { get { return this.info.Name; } }
    }
}
