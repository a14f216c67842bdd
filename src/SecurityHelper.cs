using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using CallbackFS;

/// <summary>
/// The current user's rights and logon session, for the drive's mounting points.
/// </summary>
public static class SecurityHelper
{
	private const int TokenStatistics = 10;

	[DllImport("advapi32.dll", SetLastError = true)]
	private static extern bool GetTokenInformation(IntPtr token, int informationClass, byte[] information, int length, out int returnLength);

	public static bool IsAdministrator()
	{
		using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
		{
			return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
		}
	}

	/// <summary>
	/// The logon session (TOKEN_STATISTICS.AuthenticationId) of the current user. Windows only:
	/// elsewhere the call fails and the caller goes on without a per-session mounting point.
	/// </summary>
	public static LUID GetCurrentLuid()
	{
		using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
		{
			byte[] statistics = new byte[56];
			int length;
			if (!GetTokenInformation(identity.Token, TokenStatistics, statistics, statistics.Length, out length))
			{
				throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
			}
			LUID luid = new LUID();
			luid.LowPart = BitConverter.ToUInt32(statistics, 8);
			luid.HighPart = BitConverter.ToInt32(statistics, 12);
			return luid;
		}
	}
}
