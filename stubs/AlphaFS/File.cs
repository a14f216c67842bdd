// Stand-in for the AlphaFS library (Alphaleonis.Win32.Filesystem) over System.IO: the File calls
// the program makes, passed on to System.IO.
using System;
using System.Security.AccessControl;
using Microsoft.Win32.SafeHandles;

namespace Alphaleonis.Win32.Filesystem
{
    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public static void Delete(string path)
        {
            System.IO.File.Delete(path);
        }

        public static void Move(string sourcePath, string destinationPath)
        {
            System.IO.File.Move(sourcePath, destinationPath);
        }

        public static void Copy(string sourcePath, string destinationPath, bool overwrite)
        {
            System.IO.File.Copy(sourcePath, destinationPath, overwrite);
        }

        public static System.IO.FileStream Create(string path)
        {
            return System.IO.File.Create(path);
        }

        public static System.IO.FileStream OpenRead(string path)
        {
            return System.IO.File.OpenRead(path);
        }

        public static System.IO.FileStream Open(string path, FileMode mode, FileAccess access)
        {
            return System.IO.File.Open(path, (System.IO.FileMode)mode, (System.IO.FileAccess)access);
        }

        public static System.IO.FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return System.IO.File.Open(path, (System.IO.FileMode)mode, (System.IO.FileAccess)access, (System.IO.FileShare)share);
        }

        public static byte[] ReadAllBytes(string path)
        {
            return System.IO.File.ReadAllBytes(path);
        }

        public static void WriteAllText(string path, string contents)
        {
            System.IO.File.WriteAllText(path, contents);
        }

        // System.IO opens no handle to a folder: for an existing file or folder (the program opens
        // with FileMode.Open only) this returns an empty handle; a missing one throws.
        public static SafeFileHandle CreateInternal(string path, FileMode mode, FileSystemRights rights, FileShare share, FileOptions options, FileSecurity security)
        {
            if (!System.IO.Directory.Exists(path) && !System.IO.File.Exists(path))
            {
                throw new System.IO.FileNotFoundException(null, path);
            }
            // The handle wraps a zero pointer and owns nothing, and the rights, share, options and
            // security arguments are not used here; AlphaFS opens a real handle with them.
            return new SafeFileHandle(IntPtr.Zero, false);
        }

        // A missing path throws FileNotFoundException (an IOException).
        public static FileSystemEntryInfo GetFileSystemEntryInfo(string path)
        {
            if (System.IO.Directory.Exists(path))
            {
                return new FileSystemEntryInfo(new System.IO.DirectoryInfo(path));
            }
            if (System.IO.File.Exists(path))
            {
                return new FileSystemEntryInfo(new System.IO.FileInfo(path));
            }
            throw new System.IO.FileNotFoundException(null, path);
        }
    }
}
