using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Alphaleonis.Win32.Filesystem;

/// <summary>
/// Short-lived cache of entry info, folder listings and dependency stamps. Each of the three maps
/// has its own lock, and a background loop empties all of them every 30 seconds, whatever their
/// age.
/// </summary>
public sealed class FileInfoCache
{
  public CallbackFileSystem2 Host;
  public int ExpiryMilliseconds = 5000;
  private object infoLock = new object();
  private Dictionary<string, InfoEntry> infos = new Dictionary<string, InfoEntry>();
  private object listingLock = new object();
  private Dictionary<string, ListingEntry> listings = new Dictionary<string, ListingEntry>();
  private object dependencyLock = new object();
  private Dictionary<string, HashSet<Triple<string, uint, uint>>> dependenciesByPath = new Dictionary<string, HashSet<Triple<string, uint, uint>>>();
  private Dictionary<Triple<string, uint, uint>, DateTime> dependencyTimes = new Dictionary<Triple<string, uint, uint>, DateTime>();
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

  public FileInfoCache(CallbackFileSystem2 e)
  {
    this.Host = e;
    AppHelper.LogError(StringTable.GetString(-231600935));
    Thread thread = new Thread(new ThreadStart(this.ClearLoop));
    // A background thread does not keep the process alive, so this endless loop never blocks
    // shutdown.
    thread.IsBackground = true;
    thread.Start();
  }

  private void ClearLoop()
  {
    try
    {
      // Clearing runs once at start, then every 30 s. An exception other than an abort is logged
      // and ends the loop, after which nothing is cleared periodically.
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

  public void Invalidate(string e)
  {
    this.RemoveInfo(e);
    // The entries below a renamed or moved folder are stale too.
    lock (this.infoLock)
      foreach (string key in this.infos.Keys.Where(key => key.StartsWith(NormalizePath(e) + System.IO.Path.DirectorySeparatorChar)).ToList())
        this.infos.Remove(key);
    this.RemoveListingsWithPrefix(e);
    this.RemoveListingsWithPrefix(AppHelper.GetDirectory(e));
    this.RemoveDependencies(e);
  }

  public bool TryGetInfo(string e, out FileSystemEntryInfo f)
  {
    f = null;
    // When this option is set, the cache is bypassed: every lookup misses and every add or remove
    // does nothing.
    if (Program.Options.DisableCache)
      return false;
    InfoEntry entry;
    DateTime now = DateTime.Now;
    e = NormalizePath(e);
    ++this.infoRequests;
    if (this.infos.TryGetValue(e, out entry))
    {
      ++this.infoFound;
      // With the default 5000 ms, an entry stored at 12:00:00.000 is still served up to
      // 12:00:05.000. An expired entry is removed on the spot.
      if (entry.Timestamp.AddMilliseconds(this.ExpiryMilliseconds) >= now)
      {
        ++this.infoHits;
        f = entry.Info;
        return true;
      }
      this.infos.Remove(e);
    }
    ++this.infoMisses;
    return false;
  }

  public bool TryGetListing(string e, out List<FileSystemEntryInfo> f)
  {
    f = null;
    if (Program.Options.DisableCache)
      return false;
    ListingEntry entry;
    DateTime now = DateTime.Now;
    e = NormalizePath(e);
    ++this.listingRequests;
    lock (this.listingLock)
      if (this.listings.TryGetValue(e, out entry))
      {
        ++this.listingFound;
        // Listings live twice as long as info entries, so 10000 ms with the default.
        if (entry.Timestamp.AddMilliseconds(this.ExpiryMilliseconds * 2) >= now)
        {
          ++this.listingHits;
          f = entry.Entries;
          return true;
        }
        this.listings.Remove(e);
      }
    ++this.listingMisses;
    return false;
  }

  public void RemoveInfo(string e)
  {
    if (Program.Options.DisableCache)
      return;
    FileSystemEntryInfo f = null;
    e = NormalizePath(e);
    lock (this.infoLock)
    {
      // TryGetInfo already removes an expired entry and returns false. Only a live entry remains
      // to remove here. Calling it inside infoLock keeps its dictionary access under the same
      // lock.
      if (!this.TryGetInfo(e, out f))
        return;
      this.infos.Remove(e);
    }
  }

  public void RemoveListingsWithPrefix(string e)
  {
    if (Program.Options.DisableCache)
      return;
    string x = NormalizePath(e);
    lock (this.listingLock)
    {
      // The matching keys are copied to a list first, because removing from a Dictionary while
      // enumerating it throws. Contains matches the path anywhere in a key, not only at its start.
      foreach (string key in this.listings.Where(pair => pair.Key.Contains(x)).Select(pair => pair.Key).ToList())
        this.listings.Remove(key);
    }
  }

  public void RemoveDependencies(string e)
  {
    if (Program.Options.DisableCache)
      return;
    // The text returned by Host.RootPath() is stripped from the path before lookup. Paths that still
    // contain it will not match a stored key.
    e = e.Replace(this.Host.RootPath(), string.Empty);
    HashSet<Triple<string, uint, uint>> hashSet = null;
    lock (this.dependencyLock)
    {
      if (!this.dependenciesByPath.TryGetValue(e, out hashSet))
        return;
      foreach (Triple<string, uint, uint> key in hashSet)
        this.dependencyTimes.Remove(key);
      this.dependenciesByPath.Remove(e);
    }
  }

  public FileSystemEntryInfo GetInfo(string e)
  {
    FileSystemEntryInfo fileSystemEntryInfo = null;
    e = NormalizePath(e);
    lock (this.infoLock)
    {
      if (!this.TryGetInfo(e, out fileSystemEntryInfo))
      {
        try
        {
          // An IOException leaves the result null.
          fileSystemEntryInfo = File.GetFileSystemEntryInfo(e);
        }
        catch (System.IO.IOException)
        {
        }
        // A null result is cached too, so a missing path keeps reporting as absent until the entry
        // expires or is invalidated.
        if (!Program.Options.DisableCache)
          this.infos[e] = new InfoEntry(DateTime.Now, fileSystemEntryInfo);
      }
    }
    return fileSystemEntryInfo;
  }

  public bool IsDependencyCurrent(string e, uint f, uint g)
  {
    if (Program.Options.DisableCache)
      return false;
    DateTime now = DateTime.Now;
    Triple<string, uint, uint> key = new Triple<string, uint, uint>(e, f, g);
    ++this.dependencyRequests;
    lock (this.dependencyLock)
    {
      DateTime storedAt;
      if (this.dependencyTimes.TryGetValue(key, out storedAt))
      {
        ++this.dependencyFound;
        // Dependency stamps use the same doubled lifetime as listings.
        if (storedAt.AddMilliseconds(this.ExpiryMilliseconds * 2) >= now)
        {
          ++this.dependencyHits;
          return true;
        }
        // The per-path set is trimmed along with the timestamp, so the two maps stay consistent
        // for RemoveDependencies.
        HashSet<Triple<string, uint, uint>> hashSet;
        if (this.dependenciesByPath.TryGetValue(e, out hashSet))
          hashSet.Remove(key);
        this.dependencyTimes.Remove(key);
      }
    }
    ++this.dependencyMisses;
    return false;
  }

  public bool Exists(string e)
  {
    return this.GetInfo(e) != null;
  }

  public bool IsDirectory(string e)
  {
    FileSystemEntryInfo fileSystemEntryInfo = this.GetInfo(e);
    if (fileSystemEntryInfo != null)
      return fileSystemEntryInfo.IsDirectory;
    return false;
  }

  public bool IsFile(string e)
  {
    FileSystemEntryInfo fileSystemEntryInfo = this.GetInfo(e);
    if (fileSystemEntryInfo != null)
      return fileSystemEntryInfo.IsFile;
    return false;
  }

  public void AddInfo(string e, FileSystemEntryInfo f)
  {
    if (Program.Options.DisableCache)
      return;
    e = NormalizePath(e);
    lock (this.infoLock)
      this.infos[e] = new InfoEntry(DateTime.Now, f);
  }

  public void AddListing(string e, List<FileSystemEntryInfo> f)
  {
    if (Program.Options.DisableCache)
      return;
    e = NormalizePath(e);
    lock (this.listingLock)
      this.listings[e] = new ListingEntry(DateTime.Now, f);
  }

  public void AddDependency(string e, uint f, uint g)
  {
    if (Program.Options.DisableCache)
      return;
    lock (this.dependencyLock)
    {
      Triple<string, uint, uint> key = new Triple<string, uint, uint>(e, f, g);
      HashSet<Triple<string, uint, uint>> hashSet;
      if (!this.dependenciesByPath.TryGetValue(e, out hashSet))
      {
        hashSet = new HashSet<Triple<string, uint, uint>>();
        this.dependenciesByPath.Add(e, hashSet);
      }
      hashSet.Add(key);
      // Adding the same triple again only refreshes its timestamp, because the HashSet ignores
      // duplicates.
      this.dependencyTimes[key] = DateTime.Now;
    }
  }

  // One spelling per path for keys and lookups: no trailing separator, except on a root.
  private static string NormalizePath(string e)
  {
    return e.Length > System.IO.Path.GetPathRoot(e).Length ? e.TrimEnd('\\', '/') : e;
  }

  public struct InfoEntry
  {
    public DateTime Timestamp;
    public FileSystemEntryInfo Info;

    public InfoEntry(DateTime e, FileSystemEntryInfo f)
    {
      this.Timestamp = e;
      this.Info = f;
    }
  }

  public struct ListingEntry
  {
    public DateTime Timestamp;
    public List<FileSystemEntryInfo> Entries;

    public ListingEntry(DateTime e, List<FileSystemEntryInfo> f)
    {
      this.Timestamp = e;
      this.Entries = f;
    }
  }
}
