using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Test helper: runs the program's own Main in this process and, from a second thread, does what a
/// user would: closes the setup wizard (Yes to its question), then leaves through Exit ("exit"), starts a second copy
/// ("second"), or turns the app password on and picks a language before Exit ("password"); or, at a start that asks
/// for the app password, types a wrong one and cancels ("login"). It writes what it saw to stdout for the tests.
/// </summary>
static class StartRunner
{
	static MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
	// The UI thread's language as its message loop sees it (Invoke would run under the caller's).
	static string uiCulture;

	[STAThread]
	static int Main(string[] args)
	{
		Application.Idle += delegate { uiCulture = Thread.CurrentThread.CurrentUICulture.Name; };
		new Thread(() => Drive(args[0])) { IsBackground = true }.Start();
		main.Invoke(null, new object[] { new string[0] });
		Console.WriteLine("main-returned tray=" + (Program.MainContext != null));
		return 3;
	}

	static void Drive(string mode)
	{
		if (mode == "login")
		{
			LoginDialog login = WaitFor(() => Application.OpenForms.OfType<LoginDialog>().FirstOrDefault(f => f.Visible));
			Console.WriteLine("login culture=" + WaitFor(() => uiCulture));
			login.BeginInvoke(new Action(() => { login.Controls.OfType<TextBox>().First().Text = "wrong"; login.AcceptButton.PerformClick(); }));
			Form refused = WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox") && f.Visible));
			Console.WriteLine("refused " + refused.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(refused));
			refused.BeginInvoke(new Action(() => refused.Controls.OfType<Button>().First().PerformClick()));
			WaitFor(() => refused.Visible ? null : "");
			login.BeginInvoke(new Action(() => login.CancelButton.PerformClick()));
			return;
		}
		MainForm2 wizard = WaitFor(() => Application.OpenForms.OfType<MainForm2>().FirstOrDefault());
		Console.WriteLine("wizard-open");
		wizard.BeginInvoke(new Action(wizard.Close));
		// Closing the wizard with no vault asks first: the answer is Yes, its first button.
		Form question = WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox") && f.Visible));
		question.BeginInvoke(new Action(() => question.Controls.OfType<Button>().First().PerformClick()));
		WaitFor(() => !wizard.Visible && Program.MainContext.TrayIcon.Visible ? "" : null);
		Console.WriteLine("tray-up first-run=" + Program.IsFirstRun);
		if (mode == "password")
		{
			Program.MainContext.MainWindow.Invoke(new Action(() =>
			{
				VolumeRegistry.SetPasswordProvider(new StringProtector("one"));
				RenteVia.Properties.Settings.Default.lang = "fr-FR";
				RenteVia.Properties.Settings.Default.Save();
			}));
		}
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
