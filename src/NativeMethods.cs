using System;
using System.Runtime.InteropServices;

/// <summary>
/// Calls into user32. They exist on Windows only; elsewhere they throw and the callers catch.
/// </summary>
internal static class NativeMethods
{
	public static readonly IntPtr HWND_BROADCAST = new IntPtr(0xffff);

	[StructLayout(LayoutKind.Sequential)]
	public struct CopyDataStruct
	{
		public IntPtr dwData;
		public int cbData;
		public IntPtr lpData;
	}

	[DllImport("user32.dll")]
	public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

	[DllImport("user32.dll")]
	public static extern bool FlashWindow(IntPtr hWnd, bool bInvert);

	[DllImport("user32.dll")]
	public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
}
