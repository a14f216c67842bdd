using System.IO;

/// <summary>
/// Watches a vault's folder and passes each change to the vault's OnWatched... handlers.
/// </summary>
public sealed class Watcher
{
	private readonly FileSystemWatcher watcher;

	public Watcher(CryptoMount mount)
	{
		watcher = new FileSystemWatcher(mount.LocalPath());
		watcher.IncludeSubdirectories = true;
		watcher.Changed += mount.OnWatchedChanged;
		watcher.Created += mount.OnWatchedChanged;
		watcher.Deleted += mount.OnWatchedChanged;
		watcher.Renamed += mount.OnWatchedRenamed;
	}

	public void SetEnabled(bool enabled)
	{
		watcher.EnableRaisingEvents = enabled;
	}
}
