/*
 * Static gateway to the user settings for the vault list, the app password provider and window
 * state. Vaults are saved as settings dictionaries, serialized to XML and then Base64. The text is
 * encrypted when a password provider is set and compressed into the volumes setting. LoadVolumes
 * undoes these steps in reverse order, so a provider must be in place before loading encrypted
 * data. Changing the provider re-saves the current vaults so that the stored form follows it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using RenteVia.Properties;

internal sealed class VolumeRegistry
{
	/// <summary>
	/// Held only in memory; null means the stored vault list is not encrypted.
	/// </summary>
	static StringProtector passwordProvider;
	public VolumeRegistry()
	{
	}

	public static bool GetAdvancedMode()
	{
		return Settings.Default.advancedMode;
	}

	public static void SetAdvancedMode(bool adv)
	{
		Settings.Default.advancedMode = adv;
		Settings.Default.Save();
	}

	public static StringProtector GetPasswordProvider()
	{
		return passwordProvider;
	}

	public static void SetPasswordProvider(StringProtector pwd)
	{
		passwordProvider = pwd;

		// The apw flag follows whether a provider is set, and it decides whether a login prompt
		// appears at startup.
		Settings.Default.apw = passwordProvider != null;
		Settings.Default.Save();

		if (Program.MainContext != null && Program.MainContext.Vaults != null)
			SaveVolumes(Program.MainContext.Vaults);
	}

	public static List<CryptoMount> LoadVolumes()
	{
		AppHelper.LogInfo("Start LoadVolumes()");

		string serializedVolumes = Settings.Default.volumes;

		// Nothing stored gives an empty list instead of an error.
		if (string.IsNullOrEmpty(serializedVolumes))
		{
			return new List<CryptoMount>();
		}
		else
		{
			try
			{
				AppHelper.LogInfo("Decompressing volumestring");
				string decompressedString = CryptoHelper.DecompressString(serializedVolumes);

				if (Program.Options.Verbose)
				{
					AppHelper.LogDebug("Decompressed string length: {0}", new object[] { decompressedString == null ? 0 : decompressedString.Length });
				}

				if (GetPasswordProvider() != null)
				{
					AppHelper.LogInfo("Decrypting..");
					// Decryption runs after decompression, since SaveVolumes encrypts before it
					// compresses.
					decompressedString = GetPasswordProvider().Decrypt(decompressedString);
					if (Program.Options.Verbose)
					{
						AppHelper.LogDebug("Decompressed string length: {0}", new object[] { decompressedString == null ? 0 : decompressedString.Length });
					}
				}

				MemoryStream myStream = new MemoryStream(Convert.FromBase64String(decompressedString));
				XmlSerializer serializer = new XmlSerializer(typeof(List<SerializableDictionary<string, object>>));

				AppHelper.LogInfo("Deserializing..");
				List<SerializableDictionary<string, object>> serializedVols =
					(List<SerializableDictionary<string, object>>)serializer.Deserialize(myStream);

				List<CryptoMount> volumes = new List<CryptoMount>();
				foreach (SerializableDictionary<string, object> serializedVolume in serializedVols)
				{
					volumes.Add(CryptoMount.FromSettings(serializedVolume));
				}

				return volumes;
			}
			catch (Exception ee)
			{
				// A failure at any stage (decompressing, decrypting, Base64 or XML) is logged and
				// returns an empty list, the same result as having no saved vaults.
				AppHelper.LogError(ee.ToString());
				return new List<CryptoMount>();
			}
		}
	}

	public static void SaveVolumes(List<CryptoMount> volumes)
	{
		List<SerializableDictionary<string, object>> serializableVolumes = new List<SerializableDictionary<string, object>>();
		foreach (CryptoMount volume in volumes)
		{
			serializableVolumes.Add(volume.SaveSettings());
		}

		MemoryStream myStream = new MemoryStream();
		XmlSerializer serializer = new XmlSerializer(typeof(List<SerializableDictionary<string, object>>));
		serializer.Serialize(myStream, serializableVolumes);

		string base64Xml = Convert.ToBase64String(myStream.ToArray());

		if (GetPasswordProvider() != null)
		{
			base64Xml = GetPasswordProvider().Encrypt(base64Xml);
		}

		// VolumeManager is updated with the new list before the settings are written.
		VolumeManager.Update(volumes);

		// Compression is the last step, and LoadVolumes undoes it first.
		Settings.Default.volumes = CryptoHelper.CompressString(base64Xml);
		Settings.Default.Save();
	}

	public static System.Drawing.Size GetWindowSize()
	{
		return Settings.Default.windowSize;
	}

	public static void SetWindowSize(Size size)
	{
		Settings.Default.windowSize = size;
		Settings.Default.Save();
	}
}
