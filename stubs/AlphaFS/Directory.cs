// Stand-in for the AlphaFS library (Alphaleonis.Win32.Filesystem) over System.IO: the Directory
// calls the program makes, passed on to System.IO.
using System;
using System.Collections.Generic;
using System.IO;

namespace Alphaleonis.Win32.Filesystem
{
    public static class Directory
    {
        public static bool Exists(string path)
        {
            return System.IO.Directory.Exists(path);
        }

        public static void CreateDirectory(string path)
        {
            System.IO.Directory.CreateDirectory(path);
        }

        // Removes the folder only when it is empty.
        public static void Delete(string path)
        {
            System.IO.Directory.Delete(path);
        }

        public static void Move(string sourcePath, string destinationPath)
        {
            System.IO.Directory.Move(sourcePath, destinationPath);
        }

        // Totals of the folder's contents; the key the program reads is the count of all its files
        // and folders (kernel transactions are not supported: transaction is ignored). With
        // continueOnException a folder that cannot be read is skipped.
        public static Dictionary<string, long> GetProperties(object transaction, string path, SearchOption searchOption, bool continueOnException)
        {
            return new Dictionary<string, long> { { StringTable.GetString(-231589449), CountEntries(new System.IO.DirectoryInfo(path), searchOption, continueOnException) } };
        }

        private static long CountEntries(System.IO.DirectoryInfo folder, SearchOption searchOption, bool continueOnException)
        {
            long count = 0;
            try
            {
                count += folder.GetFiles().Length;
                foreach (System.IO.DirectoryInfo sub in folder.GetDirectories())
                {
                    count += 1 + (searchOption == SearchOption.AllDirectories ? CountEntries(sub, searchOption, continueOnException) : 0);
                }
            }
            catch (Exception) when (continueOnException)
            {
            }
            return count;
        }
    }
}
