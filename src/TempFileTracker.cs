/*
 * Runs a background thread that, once a second, removes list entries whose time has passed and
 * calls AppHelper.ClearPass with each entry's Id. The finalizer stops the thread and clears every
 * remaining entry at once. Access to the list is guarded by locking the list itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public sealed partial class TempFileTracker
{
	private static TempFileTracker locker = null;

	#region Locking thread

	Thread thread;
	private readonly List<KeyValuePair<LinkInfo, DateTime>> lockingList = new List<KeyValuePair<LinkInfo, DateTime>>();
	private readonly EventWaitHandle closeOnExitWait = new EventWaitHandle(false, EventResetMode.ManualReset);

	/// <summary>
	/// Once a second, clears and drops the entries whose time has come, until closeOnExitWait is set.
	/// </summary>
	private void Task()
	{
		// WaitOne(1000) returns true once the handle is set, which ends the loop. Otherwise it
		// times out after one second and the list is checked again.
		while (!closeOnExitWait.WaitOne(1000))
		{
			lock (lockingList)
			{
				// Walking backwards keeps the indices of entries not yet visited valid after
				// RemoveAt.
				for (int i = lockingList.Count - 1; i >= 0; i--)
				{
					if (lockingList[i].Value <= DateTime.Now)
					{
						AppHelper.ClearPass(lockingList[i].Key.Id);
						lockingList.RemoveAt(i);
					}
				}
			}
		}
	}

	#endregion

	private TempFileTracker()
	{
		thread = new Thread(new ThreadStart(Task));
		thread.IsBackground = true;
		thread.Start();
	}

	~TempFileTracker()
	{
		if (null != thread)
		{
			thread.Abort();
			thread = null;
		}

		lock (lockingList)
		{
			foreach (KeyValuePair<LinkInfo, DateTime> pair in lockingList)
			{
				AppHelper.ClearPass(pair.Key.Id);
			}

			lockingList.Clear();
		}
	}

	private sealed class PathRights
	{
		public string Path;
		public Alphaleonis.Win32.Filesystem.FileSystemRights Rights;
	}

	private sealed class PathShareAccess
	{
		public string Path;
		public Alphaleonis.Win32.Filesystem.FileSystemRights Rights;
		public Alphaleonis.Win32.Filesystem.FileShare ShareMode;
	}
}
