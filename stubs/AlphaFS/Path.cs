// Stand-in for the AlphaFS library (Alphaleonis.Win32.Filesystem) over System.IO: the Path calls
// the program makes, passed on to System.IO.
namespace Alphaleonis.Win32.Filesystem
{
    public static class Path
    {
        public static string Combine(string path1, string path2)
        {
            return System.IO.Path.Combine(path1, path2);
        }

        public static string GetFullPath(string path)
        {
            return System.IO.Path.GetFullPath(path);
        }

        public static string GetTempPath()
        {
            return System.IO.Path.GetTempPath();
        }
    }
}
