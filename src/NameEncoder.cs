using System;

/// <summary>
/// Turns paths and drive names that come from outside (the shell integration) into the forms the
/// mounts use.
/// </summary>
public static class NameEncoder
{
	/// <summary>
	/// A path on a vault's drive ("E:\folder\file") as a path relative to the drive's root
	/// ("folder\file").
	/// </summary>
	public static string Normalize(string path)
	{
		if (path.Length >= 2 && path[1] == ':')
		{
			path = path.Substring(2);
		}
		return path.TrimStart('\\', '/');
	}

	/// <summary>
	/// The drive of a path or drive name in the form of CryptoMount.DriveLetter(): "e:\x" gives
	/// "E:".
	/// </summary>
	public static string NormalizeDriveLetter(string path)
	{
		return path.Substring(0, 1).ToUpperInvariant() + ":";
	}
}
