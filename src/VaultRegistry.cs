using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

/// <summary>
/// The vaults as the Windows shell integration reads them: under HKCU\Software\RenteVia\Vaults one
/// value per vault, named by the vault's folder, holding its drive letter.
/// </summary>
public static class VaultRegistry
{
	private const string VaultsKey = @"Software\RenteVia\Vaults";

	/// <summary>
	/// Drops the entries of folders that are no longer in the list.
	/// </summary>
	public static void Register(List<CryptoMount> vaults)
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(VaultsKey))
		{
			foreach (string folder in key.GetValueNames())
			{
				if (!vaults.Any(v => v.LocalPath() == folder))
				{
					key.DeleteValue(folder);
				}
			}
		}
	}

	public static void Register(CryptoMount vault)
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(VaultsKey))
		{
			key.SetValue(vault.LocalPath(), vault.DriveLetter() ?? string.Empty);
		}
	}
}

/// <summary>
/// Keeps the shell integration's entries in step with the saved vault list, and its link-local
/// switch (HKCU\Software\RenteVia, LinkLocal: 1 on, 0 or missing off).
/// </summary>
public static class VolumeManager
{
	private const string RootKey = @"Software\RenteVia";
	private const string LinkLocalValue = "LinkLocal";

	public static void Update(List<CryptoMount> volumes)
	{
		VaultRegistry.Register(volumes);
		foreach (CryptoMount volume in volumes)
		{
			VaultRegistry.Register(volume);
		}
	}

	public static bool IsLinkLocal()
	{
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RootKey))
		{
			return key != null && 1.Equals(key.GetValue(LinkLocalValue));
		}
	}

	public static void ToggleLinkLocal()
	{
		bool enabled = !IsLinkLocal();
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RootKey))
		{
			key.SetValue(LinkLocalValue, enabled ? 1 : 0, RegistryValueKind.DWord);
		}
	}
}
