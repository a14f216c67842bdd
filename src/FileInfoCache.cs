/*
 * Keeps short-lived in-memory copies of file system entry info, directory listings and dependency
 * stamps, so repeated lookups for the same path can skip the disk. Each kind has its own
 * dictionary and lock, and every entry carries the time it was stored. Info stays fresh for
 * ExpiryMilliseconds, listings and dependencies for twice that, and a stale entry is dropped when
 * a lookup finds it. GetInfo fills the info cache on a miss, while listings and dependencies come
 * only from AddListing and AddDependency. Invalidate drops what is tied to a changed path, a
 * background thread empties everything every 30 seconds, and DisableCache makes lookups miss and
 * stores nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Alphaleonis.Win32.Filesystem;

public sealed class FileInfoCache
{
  /// <summary>
  /// RemoveDependencies reads Host.RootPath(), so Host must be set before it runs; the
  /// parameterless constructor leaves it null.
  /// </summary>
  public CallbackFileSystem2 Host;
  /// <summary>
  /// With the default 5000, a listing stored at time t is still served at t+10000 ms and dropped on
  /// the first lookup after that.
  /// </summary>
  public int ExpiryMilliseconds = 5000;
  private object infoLock = new object();
  /// <summary>
  /// A stored null Info records a path that was looked up and not found, so repeat lookups inside
  /// the window return null without going to the disk.
  /// </summary>
  private Dictionary<string, InfoEntry> infos = new Dictionary<string, InfoEntry>();
  private object listingLock = new object();
  private Dictionary<string, ListingEntry> listings = new Dictionary<string, ListingEntry>();
  private object dependencyLock = new object();
  /// <summary>
  /// Lets RemoveDependencies drop every triple recorded for a path; dependencyTimes holds each
  /// triple's time, and both change together under dependencyLock. Paths here are used exactly as
  /// passed, without NormalizePath.
  /// </summary>
  private Dictionary<string, HashSet<Triple<string, uint, uint>>> dependenciesByPath = new Dictionary<string, HashSet<Triple<string, uint, uint>>>();
  private Dictionary<Triple<string, uint, uint>, DateTime> dependencyTimes = new Dictionary<Triple<string, uint, uint>, DateTime>();
  /// <summary>
  /// Found counts keys present, Hits the present ones still fresh, and Misses everything else,
  /// expired entries included.
  /// </summary>
  private int infoRequests;
  private int infoFound;
  private int infoHits;
  private int infoMisses;
  private int listingRequests;
  private int listingFound;
  private int listingHits;
  private int listingMisses;
  private int dependencyRequests;
  private int dependencyFound;
  private int dependencyHits;
  private int dependencyMisses;

  public FileInfoCache()
  {
  }

  public FileInfoCache(CallbackFileSystem2 host)
  {
    this.Host = host;
    AppHelper.LogError(StringTable.GetString(-231600935));
    // Only this constructor starts the clearing thread, and as a background thread it does not
    // keep the process alive.
    Thread thread = new Thread(new ThreadStart(this.ClearLoop));
    thread.IsBackground = true;
    thread.Start();
  }

  /// <summary>
  /// Clears once at start and then every 30 seconds, taking each lock in turn, so the three caches
  /// are not emptied as one step. Any exception ends the loop; only those other than
  /// ThreadAbortException are logged.
  /// </summary>
  private void ClearLoop()
  {
    try
    {
      while (true)
      {
        lock (this.infoLock)
          this.infos.Clear();
        lock (this.listingLock)
          this.listings.Clear();
        lock (this.dependencyLock)
        {
          this.dependencyTimes.Clear();
          this.dependenciesByPath.Clear();
        }
        Thread.Sleep(30000);
      }
    }
    catch (ThreadAbortException)
    {
    }
    catch (Exception ex)
    {
      AppHelper.LogError(ex.ToString());
    }
  }

  /// <summary>
  /// Info goes by the path and by prefix plus separator, so "C:\a" also drops "C:\a\b.txt" but not
  /// "C:\ab".
  /// </summary>
  public void Invalidate(string path)
  {
    this.RemoveInfo(path);
    // The entries below a renamed or moved folder are stale too.
    lock (this.infoLock)
      foreach (string key in this.infos.Keys.Where(key => key.StartsWith(NormalizePath(path) + System.IO.Path.DirectorySeparatorChar)).ToList())
        this.infos.Remove(key);
    this.RemoveListingsWithPrefix(path);
    this.RemoveListingsWithPrefix(AppHelper.GetDirectory(path));
    this.RemoveDependencies(path);
  }

  /// <summary>
  /// Takes no lock itself; GetInfo and RemoveInfo call it holding infoLock. It can return true with
  /// info null when a missing path was cached.
  /// </summary>
  public bool TryGetInfo(string path, out FileSystemEntryInfo info)
  {
    info = null;
    if (Program.Options.DisableCache)
      return false;
    InfoEntry entry;
    DateTime now = DateTime.Now;
    path = NormalizePath(path);
    ++this.infoRequests;
    if (this.infos.TryGetValue(path, out entry))
    {
      ++this.infoFound;
      if (entry.Timestamp.AddMilliseconds(this.ExpiryMilliseconds) >= now)
      {
        ++this.infoHits;
        info = entry.Info;
        return true;
      }
      this.infos.Remove(path);
    }
    ++this.infoMisses;
    return false;
  }

  public bool TryGetListing(string path, out List<FileSystemEntryInfo> entries)
  {
    entries = null;
    if (Program.Options.DisableCache)
      return false;
    ListingEntry entry;
    DateTime now = DateTime.Now;
    path = NormalizePath(path);
    ++this.listingRequests;
    lock (this.listingLock)
      if (this.listings.TryGetValue(path, out entry))
      {
        ++this.listingFound;
        if (entry.Timestamp.AddMilliseconds(this.ExpiryMilliseconds * 2) >= now)
        {
          ++this.listingHits;
          entries = entry.Entries;
          return true;
        }
        this.listings.Remove(path);
      }
    ++this.listingMisses;
    return false;
  }

  /// <summary>
  /// Going through TryGetInfo also bumps the info statistics, and an expired entry is already
  /// removed by TryGetInfo before this returns.
  /// </summary>
  public void RemoveInfo(string path)
  {
    if (Program.Options.DisableCache)
      return;
    FileSystemEntryInfo info = null;
    path = NormalizePath(path);
    lock (this.infoLock)
    {
      if (!this.TryGetInfo(path, out info))
        return;
      this.infos.Remove(path);
    }
  }

  /// <summary>
  /// Matches with Contains, not a prefix test, so "C:\data" removes "C:\data\sub" and also
  /// "C:\database".
  /// </summary>
  public void RemoveListingsWithPrefix(string path)
  {
    if (Program.Options.DisableCache)
      return;
    string normalizedPath = NormalizePath(path);
    lock (this.listingLock)
    {
      foreach (string key in this.listings.Where(pair => pair.Key.Contains(normalizedPath)).Select(pair => pair.Key).ToList())
        this.listings.Remove(key);
    }
  }

  public void RemoveDependencies(string path)
  {
    if (Program.Options.DisableCache)
      return;
    // The text returned by Host.RootPath() is stripped from the path before lookup. Paths that still
    // contain it will not match a stored key.
    path = path.Replace(this.Host.RootPath(), string.Empty);
    HashSet<Triple<string, uint, uint>> dependencies = null;
    lock (this.dependencyLock)
    {
      if (!this.dependenciesByPath.TryGetValue(path, out dependencies))
        return;
      foreach (Triple<string, uint, uint> key in dependencies)
        this.dependencyTimes.Remove(key);
      this.dependenciesByPath.Remove(path);
    }
  }

  /// <summary>
  /// infoLock is held across the disk call, so concurrent misses run one at a time. An IOException
  /// leaves null, which is cached like any result, so Exists, IsDirectory and IsFile report false
  /// until the entry expires or is removed.
  /// </summary>
  public FileSystemEntryInfo GetInfo(string path)
  {
    FileSystemEntryInfo fileSystemEntryInfo = null;
    path = NormalizePath(path);
    lock (this.infoLock)
    {
      if (!this.TryGetInfo(path, out fileSystemEntryInfo))
      {
        try
        {
          fileSystemEntryInfo = File.GetFileSystemEntryInfo(path);
        }
        catch (System.IO.IOException)
        {
        }
        if (!Program.Options.DisableCache)
          this.infos[path] = new InfoEntry(DateTime.Now, fileSystemEntryInfo);
      }
    }
    return fileSystemEntryInfo;
  }

  /// <summary>
  /// True only if the same (path, f, g) was recorded within twice ExpiryMilliseconds. An expired
  /// triple leaves both maps, but a set emptied this way stays in dependenciesByPath.
  /// </summary>
  public bool IsDependencyCurrent(string path, uint f, uint g)
  {
    if (Program.Options.DisableCache)
      return false;
    DateTime now = DateTime.Now;
    Triple<string, uint, uint> key = new Triple<string, uint, uint>(path, f, g);
    ++this.dependencyRequests;
    lock (this.dependencyLock)
    {
      DateTime storedAt;
      if (this.dependencyTimes.TryGetValue(key, out storedAt))
      {
        ++this.dependencyFound;
        if (storedAt.AddMilliseconds(this.ExpiryMilliseconds * 2) >= now)
        {
          ++this.dependencyHits;
          return true;
        }
        HashSet<Triple<string, uint, uint>> dependencies;
        if (this.dependenciesByPath.TryGetValue(path, out dependencies))
          dependencies.Remove(key);
        this.dependencyTimes.Remove(key);
      }
    }
    ++this.dependencyMisses;
    return false;
  }

  public bool Exists(string path)
  {
    return this.GetInfo(path) != null;
  }

  public bool IsDirectory(string path)
  {
    FileSystemEntryInfo fileSystemEntryInfo = this.GetInfo(path);
    if (fileSystemEntryInfo != null)
      return fileSystemEntryInfo.IsDirectory;
    return false;
  }

  public bool IsFile(string path)
  {
    FileSystemEntryInfo fileSystemEntryInfo = this.GetInfo(path);
    if (fileSystemEntryInfo != null)
      return fileSystemEntryInfo.IsFile;
    return false;
  }

  /// <summary>
  /// Overwrites any entry for the path and restarts its freshness window.
  /// </summary>
  public void AddInfo(string path, FileSystemEntryInfo info)
  {
    if (Program.Options.DisableCache)
      return;
    path = NormalizePath(path);
    lock (this.infoLock)
      this.infos[path] = new InfoEntry(DateTime.Now, info);
  }

  /// <summary>
  /// The list is kept by reference and TryGetListing returns that same object, so later changes to
  /// it show in the cache.
  /// </summary>
  public void AddListing(string path, List<FileSystemEntryInfo> entries)
  {
    if (Program.Options.DisableCache)
      return;
    path = NormalizePath(path);
    lock (this.listingLock)
      this.listings[path] = new ListingEntry(DateTime.Now, entries);
  }

  public void AddDependency(string path, uint f, uint g)
  {
    if (Program.Options.DisableCache)
      return;
    lock (this.dependencyLock)
    {
      Triple<string, uint, uint> key = new Triple<string, uint, uint>(path, f, g);
      HashSet<Triple<string, uint, uint>> dependencies;
      if (!this.dependenciesByPath.TryGetValue(path, out dependencies))
      {
        dependencies = new HashSet<Triple<string, uint, uint>>();
        this.dependenciesByPath.Add(path, dependencies);
      }
      dependencies.Add(key);
      this.dependencyTimes[key] = DateTime.Now;
    }
  }

  // One spelling per path for keys and lookups: no trailing separator, except on a root.
  private static string NormalizePath(string path)
  {
    // "C:\dir\" becomes "C:\dir", while "C:\" stays, since its length equals its root's.
    return path.Length > System.IO.Path.GetPathRoot(path).Length ? path.TrimEnd('\\', '/') : path;
  }

  /// <summary>
  /// Timestamp is when the entry was stored, not when the file changed.
  /// </summary>
  public struct InfoEntry
  {
    public DateTime Timestamp;
    public FileSystemEntryInfo Info;

    public InfoEntry(DateTime timestamp, FileSystemEntryInfo info)
    {
      this.Timestamp = timestamp;
      this.Info = info;
    }
  }

  public struct ListingEntry
  {
    public DateTime Timestamp;
    public List<FileSystemEntryInfo> Entries;

    public ListingEntry(DateTime timestamp, List<FileSystemEntryInfo> entries)
    {
      this.Timestamp = timestamp;
      this.Entries = entries;
    }
  }
}
