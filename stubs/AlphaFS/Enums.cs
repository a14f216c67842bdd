// Stand-in for the AlphaFS library (Alphaleonis.Win32.Filesystem) over System.IO: its own enums,
// with the Windows values, holding only the members the program names.
using System;

namespace Alphaleonis.Win32.Filesystem
{
    public enum FileMode
    {
        Create = 2,
        Open = 3
    }

    [Flags]
    public enum FileAccess
    {
        Write = 2,
        ReadWrite = 3
    }

    [Flags]
    public enum FileShare
    {
        None = 0,
        ReadWrite = 3
    }

    [Flags]
    public enum FileSystemRights
    {
        Delete = 0x10000
    }

    [Flags]
    public enum FileOptions
    {
        BackupSemantics = 0x02000000
    }
}
