/*
 * These tests call the encrypted drive's CallbackFileSystem2 hooks directly, in the order the
 * driver would, on a vault that is mounted hidden. Each test compares what the hooks return with a
 * plain file, with what they returned earlier, or with what is stored in the vault folder on disk.
 * Drive turns on the stub's registration switch around the mount and then resets it together with
 * the shared setting hideDotResources. Those values are static or program-wide, so they would
 * otherwise carry over into later tests. The threaded test runs FileInfoCache on its own, without
 * a drive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CallbackFS;
using RenteVia.Properties;
using Xunit;

// The encrypted drive: the hooks of CallbackFileSystem2 called as the driver calls them, on a vault
// mounted by CryptoMount.
public class DriveTests
{
	/// <summary>
	/// Owns one mounted vault for one test; keep it in a using block so that Dispose unmounts and
	/// resets shared state even when an assertion fails.
	/// </summary>
	sealed class Drive : IDisposable
	{
		public readonly CryptoMount Mount;
		public readonly string Folder;

		/// <summary>
		/// beforeMount runs after the vault exists but before it is mounted, so a test can put
		/// files into the vault folder the way another writer would.
		/// </summary>
		public Drive(bool encryptNames, Action<CryptoMount> beforeMount = null)
		{
			this.Mount = NewVault(encryptNames);
			this.Folder = this.Mount.LocalPath();
			beforeMount?.Invoke(this.Mount);
			// The stub's CreateStorage refuses with ECBFSError while unregistered; the switch is
			// turned off again in Dispose.
			CallbackFileSystem.SetRegistered(true);
			this.Mount.MountHidden();
			Assert.True(this.Mount.IsMounted);
		}

		public CallbackFileSystem2 Fs { get { return this.Mount.Storage; } }

		public void Dispose()
		{
			this.Mount.Unmount();
			CallbackFileSystem.SetRegistered(false);
			// The listing test turns dot-hiding on, and Settings.Default is shared by all tests.
			Settings.Default.hideDotResources = false;
		}

		/// <summary>
		/// 0x80 is the Win32 normal-file attribute; pass FileAttributes.Directory to make a folder.
		/// The returned CbFsFileInfo must be handed to the later Write, Read and Close calls, as
		/// the driver hands back the same object for one open file.
		/// </summary>
		public CbFsFileInfo Create(string name, uint attributes = 0x80)
		{
			CbFsFileInfo info = new CbFsFileInfo(name);
			this.Fs.OnCreateFile(this.Fs, name, 0x1F01FF, attributes, 7, info, new CbFsHandleInfo());
			return info;
		}

		public CbFsFileInfo Open(string name)
		{
			CbFsFileInfo info = new CbFsFileInfo(name);
			this.Fs.OnOpenFile(this.Fs, name, 0x1F01FF, 0, 7, info, new CbFsHandleInfo());
			return info;
		}

		public void Close(CbFsFileInfo info)
		{
			this.Fs.OnCloseFile(this.Fs, info, new CbFsHandleInfo());
		}

		public void Write(CbFsFileInfo info, long position, byte[] data)
		{
			int written = 0;
			this.Fs.OnWriteFile(this.Fs, info, position, data, data.Length, ref written);
			Assert.Equal(data.Length, written);
		}

		/// <summary>
		/// The buffer is cut to the count the hook reports, so reading past the end gives fewer
		/// bytes. For example, a request for 20000 bytes on a 12050-byte file returns 12050.
		/// </summary>
		public byte[] Read(CbFsFileInfo info, long position, int count)
		{
			byte[] buffer = new byte[count];
			int read = 0;
			this.Fs.OnReadFile(this.Fs, info, position, buffer, count, ref read);
			return buffer.Take(read).ToArray();
		}

		public void CreateFile(string name, byte[] data)
		{
			CbFsFileInfo info = this.Create(name);
			this.Write(info, 0, data);
			this.Close(info);
		}

		/// <summary>
		/// Reads at most 1 &lt;&lt; 20 bytes (1 MiB), which is more than any file in these tests.
		/// </summary>
		public byte[] ReadFile(string name)
		{
			CbFsFileInfo info = this.Open(name);
			byte[] data = this.Read(info, 0, 1 << 20);
			this.Close(info);
			return data;
		}

		/// <summary>
		/// Each hook call yields at most one entry, and the loop stops when fileFound comes back
		/// false. The restart flag is true only until the first name is found. The same enumeration
		/// object is reused between calls, then closed before the folder. Ordinal sorting makes the
		/// order the hook returns irrelevant; it puts ".hidden" before "a.txt", and "Sub" before
		/// "a.txt", because upper case sorts first.
		/// </summary>
		public List<string> List(string folder, string mask)
		{
			CbFsFileInfo info = this.Open(folder);
			CbFsDirectoryEnumerationInfo enumeration = new CbFsDirectoryEnumerationInfo();
			List<string> names = new List<string>();
			bool found = true;
			while (found)
			{
				string name = null;
				DateTime c = default, a = default, w = default;
				long size = 0, allocation = 0, id = 0;
				uint attributes = 0;
				this.Fs.OnEnumerateDirectory(this.Fs, info, enumeration, mask, names.Count == 0, ref found, ref name, ref c, ref a, ref w, ref size, ref allocation, ref id, ref attributes);
				if (found)
				{
					names.Add(name);
				}
			}
			this.Fs.OnCloseDirectoryEnumeration(this.Fs, info, enumeration);
			this.Close(info);
			names.Sort(StringComparer.Ordinal);
			return names;
		}

		// Size, last write time and attributes; null when the drive says the path does not exist.
		public Tuple<long, DateTime, FileAttributes> Info(string name)
		{
			bool exists = false;
			DateTime c = default, a = default, w = default;
			long size = 0, allocation = 0, id = 0;
			uint attributes = 0;
			this.Fs.OnGetFileInfo(this.Fs, name, ref exists, ref c, ref a, ref w, ref size, ref allocation, ref id, ref attributes);
			return exists ? Tuple.Create(size, w, (FileAttributes)attributes) : null;
		}

		/// <summary>
		/// The target is a full path, so the same call renames within a folder and moves to another
		/// folder.
		/// </summary>
		public void Rename(string from, string to)
		{
			CbFsFileInfo info = this.Open(from);
			this.Fs.OnRenameOrMoveFile(this.Fs, info, to);
			this.Close(info);
		}

		/// <summary>
		/// Asks whether the entry can be deleted before deleting it, and requires a yes. It serves
		/// for files and for empty folders alike.
		/// </summary>
		public void Delete(string name)
		{
			CbFsFileInfo info = this.Open(name);
			bool canBeDeleted = false;
			this.Fs.OnCanFileBeDeleted(this.Fs, info, new CbFsHandleInfo(), ref canBeDeleted);
			Assert.True(canBeDeleted);
			this.Fs.OnDeleteFile(this.Fs, info);
			this.Close(info);
		}

		/// <summary>
		/// The folder is passed as a new CbFsFileInfo that was never opened.
		/// </summary>
		public bool IsEmpty(string folder)
		{
			bool empty = false;
			this.Fs.OnIsDirectoryEmpty(this.Fs, new CbFsFileInfo(folder), folder, ref empty);
			return empty;
		}

		// The vault folder's own names, less the key file.
		public string[] DiskNames(string folder = "")
		{
			// The names are read from the real folder, bypassing the drive, so they are encrypted
			// whenever the vault encrypts names.
			return Directory.GetFileSystemEntries(Path.Combine(this.Folder, folder)).Select(Path.GetFileName).Where(n => n != CryptorSettings.PrimaryConfigFileName).ToArray();
		}
	}

	// A vault as the wizard makes one (MainForm2.CreateMount); a tray icon without a menu, as after
	// Initialize, so RebuildMenu (called by the mount) does nothing.
	static CryptoMount NewVault(bool encryptNames)
	{
		TestSupport.ResetProgram().TrayIcon = new System.Windows.Forms.NotifyIcon();
		return TestSupport.NewVault("X:", encryptNames);
	}

	/// <summary>
	/// The same seed gives the same bytes, so a test can rebuild earlier data for comparison, as
	/// Bytes(10, 6) does when the moved file is read back.
	/// </summary>
	static byte[] Bytes(int count, int seed)
	{
		byte[] data = new byte[count];
		new Random(seed).NextBytes(data);
		return data;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void WrittenFileReadsBackAndIsEncryptedOnDisk(bool encryptNames)
	{
		using (Drive drive = new Drive(encryptNames))
		{
			byte[] data = Bytes(10000, 1);
			drive.CreateFile("\\Report.txt", data);

			Assert.Equal(data, drive.ReadFile("\\Report.txt"));
			string stored = Assert.Single(drive.DiskNames());
			Assert.Equal(encryptNames, stored != "Report.txt");
			Assert.Equal("Report.txt", encryptNames ? drive.Mount.ActiveCryptor.DecryptName(stored) : stored);
			byte[] disk = File.ReadAllBytes(Path.Combine(drive.Folder, stored));
			// The stored file is the data plus one file header. For example, 10000 bytes become
			// 10000 + FileHeaderLength.
			Assert.Equal(data.Length + CryptoHelper.FileHeaderLength, disk.Length);
			Assert.NotEqual(data, disk.Skip(CryptoHelper.FileHeaderLength).ToArray());
		}
	}

	[Fact]
	public void WritesAtOffsetsAndEndOfFileAgreeWithAPlainFile()
	{
		using (Drive drive = new Drive(true))
		{
			MemoryStream plain = new MemoryStream();
			CbFsFileInfo file = drive.Create("\\data.bin");
			// The writes end at 9000, 4110 and 12050, so the file grows to 12050 bytes with a gap
			// from 9000 to 12000. The MemoryStream fills that gap with zeros, and the drive must
			// do the same.
			foreach (Tuple<long, byte[]> write in new[] { Tuple.Create(0L, Bytes(9000, 2)), Tuple.Create(4090L, Bytes(20, 3)), Tuple.Create(12000L, Bytes(50, 4)) })
			{
				drive.Write(file, write.Item1, write.Item2);
				plain.Position = write.Item1;
				plain.Write(write.Item2, 0, write.Item2.Length);
			}
			Assert.Equal(plain.ToArray(), drive.Read(file, 0, 20000));
			// Cutting to 8000 and then growing to 13000 means bytes 8000 to 12999 must read as
			// zeros. The cut data must not come back. The read from 4000 to 8999 spans that
			// boundary.
			foreach (long endOfFile in new long[] { 8000, 13000 })
			{
				drive.Fs.OnSetEndOfFile(drive.Fs, file, endOfFile);
				plain.SetLength(endOfFile);
			}
			Assert.Equal(plain.ToArray().Skip(4000).Take(5000), drive.Read(file, 4000, 5000));
			drive.Close(file);

			Assert.Equal(plain.ToArray(), drive.ReadFile("\\data.bin"));
			Assert.Equal(13000, drive.Info("\\data.bin").Item1);
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ListingGivesPlainNamesAndHidesDotFilesWhenSet(bool encryptNames)
	{
		using (Drive drive = new Drive(encryptNames))
		{
			foreach (string name in new[] { "a.txt", "ab.txt", ".hidden" })
			{
				drive.CreateFile("\\" + name, Bytes(10, 5));
			}
			// A file that is not the vault's: in a vault that encrypts names its name does not decrypt.
			File.WriteAllText(Path.Combine(drive.Folder, "foreign.txt"), "x");
			List<string> all = new List<string> { ".hidden", "a.txt", "ab.txt" };
			if (!encryptNames)
			{
				all.AddRange(new[] { "foreign.txt", CryptorSettings.PrimaryConfigFileName });
				all.Sort(StringComparer.Ordinal);
			}

			Assert.Equal(all, drive.List("\\", "*"));
			Assert.Equal(encryptNames ? new[] { "a.txt", "ab.txt" } : new[] { "a.txt", "ab.txt", "foreign.txt" }, drive.List("\\", "*.txt"));
			// "?" matches exactly one character, so "ab.txt" is left out.
			Assert.Equal(new[] { "a.txt" }, drive.List("\\", "?.txt"));
			Settings.Default.hideDotResources = true;
			Assert.Equal(all.Where(n => !n.StartsWith(".")), drive.List("\\", "*"));
		}
	}

	[Fact]
	public void FoldersAreMadeListedRenamedMovedAndDeleted()
	{
		using (Drive drive = new Drive(true))
		{
			drive.Close(drive.Create("\\Docs", (uint)FileAttributes.Directory));
			drive.Close(drive.Create("\\Docs\\Sub", (uint)FileAttributes.Directory));
			drive.CreateFile("\\Docs\\a.txt", Bytes(10, 6));
			Assert.Equal(new[] { "Docs" }, drive.List("\\", "*"));
			Assert.Equal(new[] { "Sub", "a.txt" }, drive.List("\\Docs", "*"));

			// a.txt becomes b.txt, then moves into Sub, and Sub then moves to the root as Moved.
			// That leaves Docs empty and Moved holding b.txt.
			drive.Rename("\\Docs\\a.txt", "\\Docs\\b.txt");
			drive.Rename("\\Docs\\b.txt", "\\Docs\\Sub\\b.txt");
			drive.Rename("\\Docs\\Sub", "\\Moved");
			Assert.Equal(new[] { "Docs", "Moved" }, drive.List("\\", "*"));
			Assert.Equal(Bytes(10, 6), drive.ReadFile("\\Moved\\b.txt"));

			Assert.False(drive.IsEmpty("\\Moved"));
			drive.Delete("\\Moved\\b.txt");
			Assert.True(drive.IsEmpty("\\Moved"));
			drive.Delete("\\Moved");
			Assert.Null(drive.Info("\\Moved"));
			Assert.Equal(new[] { "Docs" }, drive.List("\\", "*"));
			// After the deletes, only the encrypted Docs folder remains on disk.
			Assert.Single(drive.DiskNames());
		}
	}

	[Fact]
	public void FileInfoOfFileFolderAndMissingPath()
	{
		using (Drive drive = new Drive(true))
		{
			drive.CreateFile("\\f.txt", Bytes(1234, 7));
			drive.Close(drive.Create("\\Dir", (uint)FileAttributes.Directory));
			DateTime time = new DateTime(2020, 5, 6, 7, 8, 9);
			CbFsFileInfo file = drive.Open("\\f.txt");
			drive.Fs.OnSetFileAttributes(drive.Fs, file, new CbFsHandleInfo(), time, DateTime.MinValue, time, (uint)FileAttributes.ReadOnly);
			drive.Close(file);

			Tuple<long, DateTime, FileAttributes> info = drive.Info("\\f.txt");
			// The attributes are masked to ReadOnly and Directory, so other flags the drive may
			// add do not affect the comparison.
			Assert.Equal(Tuple.Create(1234L, time, FileAttributes.ReadOnly), Tuple.Create(info.Item1, info.Item2, info.Item3 & (FileAttributes.ReadOnly | FileAttributes.Directory)));
			info = drive.Info("\\Dir");
			Assert.Equal(0, info.Item1);
			Assert.True(info.Item3.HasFlag(FileAttributes.Directory));
			Assert.Null(drive.Info("\\missing.txt"));
			// A missing file and a missing entry inside an existing folder must both report that
			// the path does not exist.
			Assert.Null(drive.Info("\\Dir\\missing"));
		}
	}

	[Fact]
	public void FileWrittenAsTheWizardWritesItReadsBackThroughTheDrive()
	{
		byte[] data = Bytes(5000, 8);
		using (Drive drive = new Drive(true, mount =>
		{
			CallbackFileSystem2 fileSystem = new CallbackFileSystem2(mount);
			// The stored name is encrypted only when the vault is in default mode, matching how
			// the drive itself names files.
			string stored = mount.Volume().IsDefaultMode() ? mount.ActiveCryptor.EncryptName("helper.src") : "helper.src";
			FileStream fs = Alphaleonis.Win32.Filesystem.File.Open(mount.LocalPath() + Path.DirectorySeparatorChar + stored, Alphaleonis.Win32.Filesystem.FileMode.Create, Alphaleonis.Win32.Filesystem.FileAccess.Write);
			fileSystem.WriteFile(fs, data, 0);
			fs.Close();
		}))
		{
			Assert.Equal(data, drive.ReadFile("\\helper.src"));
			Assert.Equal(new[] { "helper.src" }, drive.List("\\", "*.src"));
		}
	}

	// The driver calls from several threads: listings are looked up (and expired ones dropped)
	// while others are added and invalidated.
	[Fact]
	public void ListingsStayWholeWhileUsedFromSeveralThreads()
	{
		TestSupport.ResetProgram();
		// With zero expiry, cached listings count as expired straight away, so the lookups run
		// into the drop path as often as possible while the writer is adding.
		FileInfoCache cache = new FileInfoCache { ExpiryMilliseconds = 0 };
		List<Alphaleonis.Win32.Filesystem.FileSystemEntryInfo> listing = new List<Alphaleonis.Win32.Filesystem.FileSystemEntryInfo>();
		Exception failure = null;
		// The writer cycles through the keys "/v/0" to "/v/96" and removes the prefix path + "x",
		// which matches none of them. The removal still scans the cache but drops nothing. An
		// exception on a thread would not fail the test by itself, so it is stored in failure;
		// IsBackground keeps a hung thread from holding the process open.
		Func<bool, Thread> user = writes => new Thread(() =>
		{
			try
			{
				for (int i = 0; i < 30000; i++)
				{
					string path = "/v/" + (i % 97);
					if (writes)
					{
						cache.AddListing(path, listing);
						cache.RemoveListingsWithPrefix(path + "x");
					}
					else
					{
						cache.TryGetListing(path, out var found);
					}
				}
			}
			catch (Exception e)
			{
				failure = e;
			}
		}) { IsBackground = true };
		Thread[] threads = { user(true), user(false), user(false) };
		foreach (Thread thread in threads)
		{
			thread.Start();
		}

		// A 20-second join turns a deadlock into a failure instead of a hang.
		Assert.All(threads, thread => Assert.True(thread.Join(20000)));
		Assert.Null(failure);
	}

	// The driver asks for file info while a file is open: sizes must not be served stale from the
	// cache or from data not yet on disk, and a moved folder's old paths must be gone.
	[Fact]
	public void FileInfoFollowsChangesWhileCached()
	{
		using (Drive drive = new Drive(true))
		{
			CbFsFileInfo file = drive.Create("\\grow.txt");
			// The size is asked for while the file is still open, so it must follow each write and
			// each cut: 0 after the create, 100 after the write, 40 after the cut.
			Assert.Equal(0, drive.Info("\\grow.txt").Item1);
			drive.Write(file, 0, Bytes(100, 9));
			Assert.Equal(100, drive.Info("\\grow.txt").Item1);
			drive.Fs.OnSetEndOfFile(drive.Fs, file, 40);
			Assert.Equal(40, drive.Info("\\grow.txt").Item1);
			drive.Close(file);

			drive.Close(drive.Create("\\Old", (uint)FileAttributes.Directory));
			drive.CreateFile("\\Old\\in.txt", Bytes(10, 10));
			Assert.NotNull(drive.Info("\\Old\\in.txt"));
			// Both paths are looked up, and the old folder is listed, before the rename. Any
			// answer kept from before the rename would therefore show up in the checks that follow
			// it.
			Assert.Null(drive.Info("\\New\\in.txt"));
			Assert.Equal(new[] { "in.txt" }, drive.List("\\Old", "*"));
			drive.Rename("\\Old", "\\New");
			Assert.Null(drive.Info("\\Old\\in.txt"));
			Assert.Equal(10, drive.Info("\\New\\in.txt").Item1);
		}
	}
}
