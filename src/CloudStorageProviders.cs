using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace RenteVia.CloudStorageProvider
{
	/// <summary>
	/// A sync client's folder, found where the client records it for the current user.
	/// </summary>
	public interface ICloudStorageProvider
	{
		bool IsFolderDetectable { get; }

		/// <summary>The sync folder, or null when the client records none.</summary>
		string GetFolder();

		bool ContainsVaultFolder { get; }

		/// <summary>The key files of the vaults inside the sync folder.</summary>
		IEnumerable<FileInfo> VaultFolders { get; }

		bool IsApplictionInstalled();
	}

	public abstract class SyncClient : ICloudStorageProvider
	{
		public bool IsFolderDetectable
		{
			get { return true; }
		}

		public abstract string GetFolder();

		public abstract bool IsApplictionInstalled();

		public bool ContainsVaultFolder
		{
			get { return VaultFolders.Any(); }
		}

		public IEnumerable<FileInfo> VaultFolders
		{
			get
			{
				DirectoryInfo folder = new DirectoryInfo(GetFolder());
				return folder.EnumerateFiles(CryptorSettings.PrimaryConfigFileName, SearchOption.AllDirectories)
					.Concat(folder.EnumerateFiles(CryptorSettings.BackupConfigFileName, SearchOption.AllDirectories));
			}
		}

		protected static string UserFile(Environment.SpecialFolder root, string relativePath)
		{
			return Path.Combine(Environment.GetFolderPath(root), relativePath);
		}

		protected static string ExistingFolder(string path)
		{
			return path != null && Directory.Exists(path) ? path : null;
		}

		protected static string RegistryValue(string keyName, string valueName)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
			{
				return key == null ? null : key.GetValue(valueName) as string;
			}
		}
	}

	/// <summary>
	/// Dropbox records its folder in info.json ("path"), older clients in host.db (second line,
	/// base64).
	/// </summary>
	public sealed class Dropbox : SyncClient
	{
		private static readonly string InfoFile = UserFile(Environment.SpecialFolder.LocalApplicationData, Path.Combine("Dropbox", "info.json"));
		private static readonly string HostFile = UserFile(Environment.SpecialFolder.ApplicationData, Path.Combine("Dropbox", "host.db"));

		public override bool IsApplictionInstalled()
		{
			return File.Exists(InfoFile) || File.Exists(HostFile);
		}

		public override string GetFolder()
		{
			if (File.Exists(InfoFile))
			{
				Match match = Regex.Match(File.ReadAllText(InfoFile), "\"path\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"");
				if (match.Success)
				{
					return ExistingFolder(Regex.Unescape(match.Groups[1].Value));
				}
			}
			if (File.Exists(HostFile))
			{
				string[] lines = File.ReadAllLines(HostFile);
				if (lines.Length > 1)
				{
					return ExistingFolder(Encoding.UTF8.GetString(Convert.FromBase64String(lines[1].Trim())));
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Google Drive records its folder in sync_config.db, an SQLite file, as the value of
	/// local_sync_root_path (a "\\?\" path).
	/// </summary>
	public sealed class GoogleDrive : SyncClient
	{
		private static readonly string ConfigFile = UserFile(Environment.SpecialFolder.LocalApplicationData, Path.Combine("Google", "Drive", "sync_config.db"));

		public override bool IsApplictionInstalled()
		{
			return File.Exists(ConfigFile);
		}

		public override string GetFolder()
		{
			if (!File.Exists(ConfigFile))
			{
				return null;
			}
			string text = Encoding.UTF8.GetString(File.ReadAllBytes(ConfigFile));
			Match match = Regex.Match(text, @"local_sync_root_path[^\\]*\\\\\?\\([^\x00-\x1f\ufffd]+)");
			return match.Success ? ExistingFolder(match.Groups[1].Value) : null;
		}
	}

	/// <summary>
	/// SkyDrive (OneDrive) records its folder in the user's registry as UserFolder.
	/// </summary>
	public sealed class SkyDrive : SyncClient
	{
		private const string Key = @"Software\Microsoft\SkyDrive";

		public override bool IsApplictionInstalled()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Key))
			{
				return key != null;
			}
		}

		public override string GetFolder()
		{
			return ExistingFolder(RegistryValue(Key, "UserFolder"));
		}
	}

	/// <summary>
	/// SugarSync keeps its settings under the user's application data and syncs the "Magic
	/// Briefcase" folder in the user's documents.
	/// </summary>
	public sealed class SugarSync : SyncClient
	{
		public override bool IsApplictionInstalled()
		{
			return Directory.Exists(UserFile(Environment.SpecialFolder.ApplicationData, "SugarSync"));
		}

		public override string GetFolder()
		{
			return ExistingFolder(UserFile(Environment.SpecialFolder.MyDocuments, "Magic Briefcase"));
		}
	}

	/// <summary>
	/// Box Sync keeps its data under the user's local application data and syncs the "Box Sync"
	/// folder in the user's profile.
	/// </summary>
	public sealed class Box : SyncClient
	{
		public override bool IsApplictionInstalled()
		{
			return Directory.Exists(UserFile(Environment.SpecialFolder.LocalApplicationData, "Box Sync"));
		}

		public override string GetFolder()
		{
			return ExistingFolder(UserFile(Environment.SpecialFolder.UserProfile, "Box Sync"));
		}
	}
}
