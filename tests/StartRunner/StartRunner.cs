using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Test helper: runs the program's own Main in this process and, from a second thread, does what a
/// user would: closes the setup wizard (Yes to its question), then leaves through Exit ("exit") or starts a second copy
/// ("second"). It writes what it saw to stdout for StartTests.
/// </summary>
static class StartRunner
{
	static MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);

	[STAThread]
	static int Main(string[] args)
	{
		new Thread(() => Drive(args[0])) { IsBackground = true }.Start();
		main.Invoke(null, new object[] { new string[0] });
		Console.WriteLine("main-returned");
		return 3;
	}

	static void Drive(string mode)
	{
		MainForm2 wizard = WaitFor(() => Application.OpenForms.OfType<MainForm2>().FirstOrDefault());
		Console.WriteLine("wizard-open");
		wizard.BeginInvoke(new Action(wizard.Close));
		// Closing the wizard with no vault asks first: the answer is Yes, its first button.
		Form question = WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox") && f.Visible));
		question.BeginInvoke(new Action(() => question.Controls.OfType<Button>().First().PerformClick()));
		WaitFor(() => !wizard.Visible && Program.MainContext.TrayIcon.Visible ? "" : null);
		Console.WriteLine("tray-up first-run=" + Program.IsFirstRun);
		if (mode == "second")
		{
			main.Invoke(null, new object[] { new string[0] });
			Console.WriteLine("second-ran");
			Environment.Exit(5);
		}
		Program.MainContext.MainWindow.BeginInvoke(new Action(() => Program.MainContext.Exit(null, null)));
	}

	static T WaitFor<T>(Func<T> found) where T : class
	{
		for (int i = 0; i < 600; i++)
		{
			T result = found();
			if (result != null)
			{
				return result;
			}
			Thread.Sleep(100);
		}
		Console.WriteLine("timed out");
		Environment.Exit(4);
		return null;
	}
}
