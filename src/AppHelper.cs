/*
 * Timestamped logging, path tests that decide where a vault may live, drive and screen queries,
 * tray messages and a registry record of mounted drives, all used directly by the rest of the
 * program. Most members are thin wrappers over the .NET library. The path tests compare full paths
 * with a trailing separator appended, so a folder never matches a sibling whose name only starts
 * the same. IsNestedVolumePath allows Program.MainContext to be null, but ClearPass and
 * showBalloonTip use it directly, so they need the main context to exist.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CallbackFS;
using Microsoft.Win32;

/// <summary>
/// Logging, paths and small system queries shared by the whole program.
/// </summary>
internal static class AppHelper
{
	/// <summary>
	/// Asks the running copy to show itself (MainForm.WndProc).
	/// </summary>
	public const int WM_CUSTOM_MESSAGE = 0x0400 + 0x5246;

	/// <summary>
	/// A key under HKEY_CURRENT_USER. RegisterMountPoint creates it when it is missing and stores
	/// one value per drive letter.
	/// </summary>
	const string MountPointsKey = @"Software\RenteVia\MountPoints";

	public static bool IsRestricted
	{
		get { return !SecurityHelper.IsAdministrator(); }
	}

	public static void LogError(string text)
	{
		// The "s" format gives a sortable local time with no time zone, so log lines sort by time
		// as plain text.
		Console.Error.WriteLine(DateTime.Now.ToString("s") + " " + text);
	}

	public static void LogInfo(string text)
	{
		Console.WriteLine(DateTime.Now.ToString("s") + " " + text);
	}

	public static void LogDebug(string format, params object[] args)
	{
		if (Program.EnableLogging)
		{
			// With no arguments the text is logged as it is, so braces in it need no escaping and
			// cannot make string.Format throw.
			LogInfo(args.Length == 0 ? format : string.Format(format, args));
		}
	}

	public static string GetAppSetting(string name)
	{
		return ConfigurationManager.AppSettings[name];
	}

	public static Version GetDriverVersion()
	{
		return typeof(CallbackFileSystem).Assembly.GetName().Version;
	}

	public static void ShowRunningInstance()
	{
		try
		{
			// The message goes to every top-level window. Only a window that handles this custom
			// number reacts, and any failure is only logged.
			NativeMethods.PostMessage(NativeMethods.HWND_BROADCAST, WM_CUSTOM_MESSAGE, IntPtr.Zero, IntPtr.Zero);
		}
		catch (Exception e)
		{
			LogError(e.Message);
		}
	}

	public static string GetEncrypted(string folder, string pattern)
	{
		return CombinePath(folder, pattern);
	}

	public static string CombinePath(string first, string second)
	{
		return Path.Combine(first, second);
	}

	public static string GetDirectory(string path)
	{
		return Path.GetDirectoryName(path);
	}

	public static bool FileExists(string path)
	{
		return File.Exists(path);
	}

	public static string FormatPath(string path)
	{
		return "\"" + path + "\"";
	}

	public static CryptoMount.StorageKind GetStorageKind(string path)
	{
		string full = Path.GetFullPath(path);
		// A UNC path such as \\server\share has no drive letter for DriveInfo, so it counts as
		// network storage before any drive is queried.
		if (full.StartsWith(@"\\"))
		{
			return CryptoMount.StorageKind.Network;
		}
		// For example, a USB stick reported as Removable gives Removable. CD-ROM, RAM and unknown
		// drive types all fall to Fixed.
		switch (new DriveInfo(Path.GetPathRoot(full)).DriveType)
		{
			case DriveType.Network:
				return CryptoMount.StorageKind.Network;
			case DriveType.Removable:
				return CryptoMount.StorageKind.Removable;
			default:
				return CryptoMount.StorageKind.Fixed;
		}
	}

	public static int GetDriveKind(string path)
	{
		return (int)GetStorageKind(path);
	}

	/// <summary>
	/// A drive's root and the system's own folders can't hold a vault.
	/// </summary>
	public static bool IsReservedPath(string path)
	{
		// Trimming the separator makes "C:\" and "C:" compare equal to their root, so any drive
		// root is reserved.
		string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
		if (full.Length == 0 || full == Path.GetPathRoot(full).TrimEnd(Path.DirectorySeparatorChar))
		{
			return true;
		}
		Environment.SpecialFolder[] reserved = { Environment.SpecialFolder.Windows, Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86, Environment.SpecialFolder.System };
		// GetFolderPath returns an empty string for a folder the system lacks, such as
		// ProgramFilesX86 on a 32-bit system. Those are skipped, because an empty prefix would
		// match every path.
		return reserved.Select(Environment.GetFolderPath).Any(r => r.Length > 0 && IsSameOrInside(full, r));
	}

	/// <summary>
	/// A vault can't lie inside another vault's folder, nor hold one.
	/// </summary>
	public static bool IsNestedVolumePath(string path)
	{
		string full = Path.GetFullPath(path);
		// The test runs both ways, so a new vault may be neither inside an existing vault's folder
		// nor a parent of it. Vaults with no local path are ignored.
		return Program.MainContext != null && Program.MainContext.Vaults.Any(v => !string.IsNullOrEmpty(v.LocalPath())
			&& (IsSameOrInside(full, Path.GetFullPath(v.LocalPath())) || IsSameOrInside(Path.GetFullPath(v.LocalPath()), full)));
	}

	static bool IsSameOrInside(string path, string folder)
	{
		// Adding one separator to each side keeps "C:\Vault2" from counting as inside "C:\Vault":
		// "C:\Vault2\" does not start with "C:\Vault\". The comparison ignores case.
		string prefix = folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		return (path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
	}

	public static SizeF getScalingFactor(Control control)
	{
		using (Graphics g = control.CreateGraphics())
		{
			// 96 DPI is the 100% baseline, so 144 DPI gives a factor of 1.5 on that axis.
			return new SizeF(g.DpiX / 96f, g.DpiY / 96f);
		}
	}

	public static void showToolTip(string text)
	{
		showBalloonTip(string.Empty, text);
	}

	public static void showBalloonTip(string title, string text)
	{
		// The balloon is asked to stay for 3000 ms, with the info icon.
		Program.MainContext.ShowBalloon(3000, title, text, ToolTipIcon.Info);
	}

	public static void ShowMessage(string text)
	{
		MessageBox.Show(text);
	}

	public static string ToHexString(byte[] data)
	{
		// Two lower-case hex digits per byte, so 20 bytes give 40 characters.
		StringBuilder hex = new StringBuilder(data.Length * 2);
		foreach (byte b in data)
		{
			hex.Append(b.ToString("x2"));
		}
		return hex.ToString();
	}

	public static bool Is64BitOperatingSystem()
	{
		return Environment.Is64BitOperatingSystem;
	}

	public static string GetComputerId()
	{
		// The machine name is hashed with SHA-1 and returned as 40 hex characters, so the name
		// itself is not exposed.
		return ToHexString(CryptoHelper.HashBytes(Encoding.UTF8.GetBytes(Environment.MachineName)));
	}

	public static bool IsInActiveDirectory()
	{
		// For a local account the domain name equals the machine name, so any other domain is
		// taken as directory membership.
		return !string.Equals(Environment.UserDomainName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Forgets the password kept for the vault at that folder.
	/// </summary>
	public static void ClearPass(string id)
	{
		// The vault's path must match the id exactly, including case. Every vault that matches has
		// its kept password cleared.
		foreach (CryptoMount vault in Program.MainContext.Vaults.Where(v => v.LocalPath() == id))
		{
			vault.Password(null);
		}
	}

	/// <summary>
	/// Records a mounted vault's drive for the shell integration.
	/// </summary>
	public static void RegisterMountPoint(string localPath, string driveLetter, uint flags, LUID luid)
	{
		// Only the drive letter and the vault path are stored. The flags and luid arguments are
		// not written.
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(MountPointsKey))
		{
			key.SetValue(driveLetter, localPath);
		}
	}
}
