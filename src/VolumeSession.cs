/*
 * Tracks one volume path and the files opened on it, with the access rights and sharing mode each
 * file was opened with.
 */
using System.Collections.Generic;

using Microsoft.Win32.SafeHandles;

using Alphaleonis.Win32.Filesystem;

public sealed class VolumeSession
{
	public string VolumePath;

	public List<OpenFileEntry> OpenFiles = new List<OpenFileEntry>();

	public VolumeSession(string volumePath)
	{
		VolumePath = volumePath;
	}
}

public sealed class OpenFileEntry
{
	public System.IO.FileStream Stream;

	public FileSystemRights Rights;
	public FileShare Share;
	public bool IsLocked;

	public OpenFileEntry(FileSystemRights access, FileShare share)
	{
		this.Rights = access;
		this.Share = share;
	}


	public bool HasRights(FileSystemRights right)
	{
		// True only when every requested bit is held: Read|Write rights pass a Read check but fail
		// a Read|Delete check.
		return (Rights & right) == right;
	}
}
