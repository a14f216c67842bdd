/*
 * Pairs a SafeFileHandle with a raw pointer that starts out as IntPtr.Zero.
 */
using System;
using Microsoft.Win32.SafeHandles;

public sealed class DeviceHandle
{
	public SafeFileHandle Handle;
	public IntPtr HandlePointer;

	public DeviceHandle(SafeFileHandle handle)
	{
		this.Handle = handle;
		this.HandlePointer = IntPtr.Zero;
	}
}
