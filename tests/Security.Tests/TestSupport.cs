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
