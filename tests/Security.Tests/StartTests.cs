/*
 * Checks start-up by running StartRunner in child processes, each with its own HOME so its
 * settings stay in one folder. Each run gives back the exit code, the stdout lines and the stderr
 * lines. The tests check the tray and wizard output, and check that a second run reads what the
 * first one saved. Program's private ParseArguments and MigrateSettings are called through
 * reflection, which tests switch parsing and the moving of earlier user.config files under local
 * application data.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Runs the program's Main through StartRunner in a new process with its own home folder.
	/// </summary>
	static Tuple<int, string, string> Run(string home, string mode)
	{
		// The StartRunner.exe path is quoted so that spaces in the base directory survive, and the
		// mode follows as the runner's argument.
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StartRunner.exe") + "\" " + mode);
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		// HOME sets where the run keeps its settings, so runs that share a home folder share
		// settings.
		start.EnvironmentVariables["HOME"] = home;
		using (Process process = Process.Start(start))
		{
			// Stderr is read asynchronously while stdout is read to its end, so a child that fills
			// the stderr pipe cannot block both processes.
			var error = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			// The test fails after 90 seconds instead of hanging on a runner that never exits.
			Assert.True(process.WaitForExit(90000));
			return Tuple.Create(process.ExitCode, output, error.Result);
		}
	}

	[Fact]
	public void StartShowsTrayAndWizardAndExitLeavesCleanlyAndSettingsCarryToTheNextRun()
	{
		string home = TestSupport.NewFolder();
		var first = Run(home, "exit");
		// On failure, the message shows both streams.
		Assert.True(first.Item1 == 0, first.Item2 + first.Item3);
		Assert.Contains("wizard-open", first.Item2);
		Assert.Contains("tray-up first-run=True", first.Item2);
		Assert.Contains("App is now exiting...", first.Item3);

		// The first run stamped its date in the settings; the next run reads it.
		var second = Run(home, "exit");
		Assert.Contains("tray-up first-run=False", second.Item2);
	}

	[Fact]
	public void SecondCopyExitsAtOnce()
	{
		// The "second" mode must leave the tray up, never print "second-ran" and never write the
		// exit line to stderr.
		var run = Run(TestSupport.NewFolder(), "second");
		Assert.Equal(0, run.Item1);
		Assert.Contains("tray-up", run.Item2);
		Assert.DoesNotContain("second-ran", run.Item2);
		Assert.DoesNotContain("App is now exiting...", run.Item3);
	}

	static void Parse(params string[] args)
	{
		try
		{
			// The exception from the private static method reaches here wrapped in a
			// TargetInvocationException.
			typeof(Program).GetMethod("ParseArguments", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
		}
		catch (TargetInvocationException e)
		{
			// The inner exception is rethrown so that Assert.Throws sees its real type (Exception,
			// IndexOutOfRangeException, FormatException).
			throw e.InnerException;
		}
	}

	[Fact]
	public void SwitchesSetOptionsAndBadOnesAreRefused()
	{
		// Options are cleared so that switches parsed by earlier tests don't leak in.
		TestSupport.ResetProgram();
		Parse("-231592626", "-231592803", "X:", "-231592818", "500");
		Assert.True(Program.Options.Silent);
		Assert.Equal(Program.StartupMode.Silent, Program.RunMode);
		Assert.Equal("X:", Program.Options.DriveLetter);
		Assert.Equal(500, Program.Options.MountTimeout);

		Assert.Equal(LocalizedResources.GetText60(), Assert.Throws<Exception>(() => Parse("-bogus")).Message);
		Assert.Equal(LocalizedResources.GetText59(), Assert.Throws<Exception>(() => Parse("-231592477")).Message);
		// A switch with no value after it reads past the end of the argument array.
		Assert.Throws<IndexOutOfRangeException>(() => Parse("-231592803"));
		Assert.Throws<FormatException>(() => Parse("-231592818", "soon"));
		// ResetProgram doesn't touch RunMode, so it is put back by hand.
		Program.RunMode = Program.StartupMode.Default;
	}

	static void Migrate()
	{
		typeof(Program).GetMethod("MigrateSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
	}

	/// <summary>
	/// The user.config that MigrateSettings put in place, found by its unique content, and removed.
	/// </summary>
	static string TakeMigrated(string content)
	{
		foreach (string file in Directory.GetFiles(LocalData, "user.config", SearchOption.AllDirectories))
		{
			// Only an exact match counts, and the GUID content makes sure no other user.config can
			// match.
			if (File.ReadAllText(file) == content)
			{
				File.Delete(file);
				return file;
			}
		}
		return null;
	}

	/// <summary>
	/// This is the real local application data folder of the account running the tests.
	/// </summary>
	static string LocalData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

	[Fact]
	public void OldUserConfigIsMovedToTheCurrentPlace()
	{
		string oldFolder = Path.Combine(LocalData, StringTable.GetString(-231592294));
		string old = Path.Combine(oldFolder, "setup.exe_Url_0kb1dmtbighe0jndjbubfxng44crd2e1");
		// A fresh GUID as the element name makes the content unique to this run.
		string content = "<configuration><" + Guid.NewGuid().ToString("N") + " /></configuration>";
		Directory.CreateDirectory(oldFolder);
		File.WriteAllText(old, content);

		Migrate();

		Assert.False(Directory.Exists(oldFolder));
		Assert.NotNull(TakeMigrated(content));
	}

	[Fact]
	public void WithoutAnOldConfigTheNewestEarlierUserConfigIsAdopted()
	{
		string[] folders = { Path.Combine(LocalData, "user_" + Guid.NewGuid().ToString("N")), Path.Combine(LocalData, "user_" + Guid.NewGuid().ToString("N")) };
		string older = Path.Combine(folders[0], "1.0", "user.config");
		string newer = Path.Combine(folders[1], "2.0", "user.config");
		Directory.CreateDirectory(Path.GetDirectoryName(older));
		Directory.CreateDirectory(Path.GetDirectoryName(newer));
		// The last eight characters of each folder's GUID make the two contents differ.
		File.WriteAllText(older, "<configuration><old" + folders[0].Substring(folders[0].Length - 8) + " /></configuration>");
		File.WriteAllText(newer, "<configuration><new" + folders[1].Substring(folders[1].Length - 8) + " /></configuration>");
		// The older file is backdated by a day, so the two differ in write time as well as in
		// version folder.
		File.SetLastWriteTime(older, DateTime.Now.AddDays(-1));

		Migrate();

		// The contents are read before the test folders are deleted, so the copies left to find
		// are the ones migration made.
		string[] contents = { File.ReadAllText(older), File.ReadAllText(newer) };
		Array.ForEach(folders, f => Directory.Delete(f, true));
		// The newer config must have been adopted, and the older must not. TakeMigrated also
		// deletes whatever it finds.
		Assert.NotNull(TakeMigrated(contents[1]));
		Assert.Null(TakeMigrated(contents[0]));
	}
}
