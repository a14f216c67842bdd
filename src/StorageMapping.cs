using System.Collections.Generic;

/// <summary>
/// How a vault's drive is presented, by the kind of storage its folder lies on: the driver's
/// storage characteristics and mounting-point flags (values from the driver's documentation).
/// </summary>
public static class StorageMapping
{
	private const uint RemovableMedia = 0x00000001;
	private const uint RemoteDevice = 0x00000010;

	private const uint SymlinkSimple = 0x00010000;
	private const uint SymlinkMountManager = 0x00020000;
	private const uint SymlinkNetwork = 0x00040000;
	private const uint SymlinkNetworkAllowMapAsDrive = 0x00000001;

	public static readonly Dictionary<CryptoMount.StorageKind, uint> Characteristics = new Dictionary<CryptoMount.StorageKind, uint>
	{
		{ CryptoMount.StorageKind.Fixed, 0 },
		{ CryptoMount.StorageKind.Removable, RemovableMedia },
		{ CryptoMount.StorageKind.Network, RemoteDevice },
	};

	public static string GetName(CryptoMount.StorageKind kind)
	{
		return kind.ToString();
	}

	/// <summary>
	/// A network drive, or a forced network mode through the system mount, is a network share;
	/// otherwise the drive goes through the mount manager (system mount) or a plain drive letter.
	/// </summary>
	public static uint GetMountFlags(CryptoMount.StorageKind kind, bool useSystemMount, bool forceNetwork)
	{
		if (kind == CryptoMount.StorageKind.Network || (useSystemMount && forceNetwork))
		{
			return SymlinkNetwork | SymlinkNetworkAllowMapAsDrive;
		}
		return useSystemMount ? SymlinkMountManager : SymlinkSimple;
	}

	/// <summary>
	/// A network mounting point in the driver's form "X:;server;share": the vault folder's name is
	/// the share.
	/// </summary>
	public static string GetNetworkPath(string localPath, string host, string driveLetter)
	{
		string folder = localPath.TrimEnd('\\', '/');
		return driveLetter + ";" + host + ";" + folder.Substring(folder.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
	}
}
