using System;
using System.IO;
using RenteVia.Properties;
using Xunit;

// The program keeps its state in statics (settings, the tray controller), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSupport
{
	/// <summary>
	/// A fresh, empty folder under the temp directory.
	/// </summary>
	public static string NewFolder()
	{
		string path = Path.Combine(Path.GetTempPath(), "sec-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>
	/// A vault as the wizard makes one (MainForm2.CreateMount): its own folder, the key file written,
	/// the password "pass word" kept; not listed, not mounted.
	/// </summary>
	public static CryptoMount NewVault(string drive, bool encryptNames)
	{
		CryptoMount mount = new CryptoMount(NewFolder(), drive);
		mount.Password("pass word");
		mount.Volume(new CryptorSettings());
		mount.Volume().SetDefaultMode(encryptNames);
		mount.ActiveCryptor = new CryptoHelper(mount.Volume().KeySizeBits, mount.Volume().ChunkSize, mount.Volume().Iterations, mount.CanEncryptNames());
		mount.Volume().KeyLengthBytes = mount.ActiveCryptor.GetKeyLength();
		mount.Volume().WrappedKey = mount.ActiveCryptor.WrapKey(mount.Password());
		mount.Volume().SetSalt(mount.ActiveCryptor.Key);
		mount.Volume().Save(mount.ConfigFile());
		return mount;
	}

	/// <summary>
	/// Settings back to their defaults, and a tray controller that has not been initialized.
	/// </summary>
	public static TrayController ResetProgram()
	{
		Settings.Default.Reset();
		Program.Options = new Program.StartupOptions(true);
		Program.MainContext = new TrayController();
		return Program.MainContext;
	}
}
