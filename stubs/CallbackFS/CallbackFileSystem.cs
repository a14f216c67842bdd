// Stand-in for the .NET API of the Callback File System (CBFS) kernel driver (namespace CallbackFS).
// The driver itself is not rebuilt: this class keeps the state the program sets and reads, refuses
// CreateStorage like an unregistered driver, and mounts nothing. The file-system hooks are public
// delegate fields, so a test can call them directly.
using System;

namespace CallbackFS
{
	public enum CbFsStorageType
	{
		stDiskPnP = 3,
	}

	/// <summary>A driver error; ErrorCode is the driver's (Win32-style) error number.</summary>
	public class ECBFSError : Exception
	{
		public int ErrorCode;

		public ECBFSError(int errorCode, string message) : base(message)
		{
			this.ErrorCode = errorCode;
		}
	}

	public struct SERVICE_STATUS
	{
		public int currentState;
	}

	/// <summary>A logon-session id; a mounting point added with null is visible to all sessions.</summary>
	public sealed class LUID
	{
		public uint LowPart;
		public int HighPart;
	}

	/// <summary>One open file or directory; UserContext is the file system's own object.</summary>
	public sealed class CbFsFileInfo
	{
		public string FileName;
		public object UserContext;

		public CbFsFileInfo(string fileName)
		{
			this.FileName = fileName;
		}
	}

	/// <summary>One handle of an open file.</summary>
	public sealed class CbFsHandleInfo
	{
	}

	/// <summary>One running directory listing; UserContext keeps the file system's enumerator.</summary>
	public sealed class CbFsDirectoryEnumerationInfo
	{
		public object UserContext;
	}

	public delegate void CbFsGetVolumeSizeEvent(CallbackFileSystem sender, ref long totalNumberOfSectors, ref long numberOfFreeSectors);
	public delegate void CbFsGetVolumeLabelEvent(CallbackFileSystem sender, ref string volumeLabel);
	public delegate void CbFsGetVolumeIdEvent(CallbackFileSystem sender, ref uint volumeId);
	public delegate void CbFsCreateFileEvent(CallbackFileSystem sender, string fileName, uint desiredAccess, uint fileAttributes, uint shareMode, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo);
	public delegate void CbFsCloseFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo);
	public delegate void CbFsGetFileInfoEvent(CallbackFileSystem sender, string fileName, ref bool fileExists, ref DateTime creationTime, ref DateTime lastAccessTime, ref DateTime lastWriteTime, ref long endOfFile, ref long allocationSize, ref long fileId, ref uint fileAttributes);
	public delegate void CbFsEnumerateDirectoryEvent(CallbackFileSystem sender, CbFsFileInfo directoryInfo, CbFsDirectoryEnumerationInfo enumerationInfo, string mask, bool restart, ref bool fileFound, ref string fileName, ref DateTime creationTime, ref DateTime lastAccessTime, ref DateTime lastWriteTime, ref long endOfFile, ref long allocationSize, ref long fileId, ref uint fileAttributes);
	public delegate void CbFsCloseDirectoryEnumerationEvent(CallbackFileSystem sender, CbFsFileInfo directoryInfo, CbFsDirectoryEnumerationInfo enumerationInfo);
	public delegate void CbFsSetSizeEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, long size);
	public delegate void CbFsSetFileAttributesEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, uint fileAttributes);
	public delegate void CbFsCanFileBeDeletedEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, CbFsHandleInfo handleInfo, ref bool canBeDeleted);
	public delegate void CbFsDeleteFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo);
	public delegate void CbFsRenameOrMoveFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, string newFileName);
	public delegate void CbFsReadFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, long position, byte[] buffer, int bytesToRead, ref int bytesRead);
	public delegate void CbFsWriteFileEvent(CallbackFileSystem sender, CbFsFileInfo fileInfo, long position, byte[] buffer, int bytesToWrite, ref int bytesWritten);
	public delegate void CbFsIsDirectoryEmptyEvent(CallbackFileSystem sender, CbFsFileInfo directoryInfo, string fileName, ref bool isEmpty);

	public class CallbackFileSystem
	{
		public const int ErrorNotRegistered = 1;
		public const int ErrorHookNotSet = 2;

		private static bool registered;

		/// <summary>
		/// Test switch only: the stand-in knows no valid registration key, so CreateStorage refuses
		/// until a test calls SetRegistered(true). The program never calls it.
		/// </summary>
		public static void SetRegistered(bool value)
		{
			registered = value;
		}

		/// <summary>Takes the key as the driver does; no key is valid for the stand-in.</summary>
		public static void SetRegistrationKey(string key)
		{
		}

		public static void Initialize(string productName)
		{
		}

		/// <summary>The stand-in reports the driver as installed and running (state 4).</summary>
		public static void GetModuleStatus(string productName, uint module, ref bool installed, ref int fileVersionHigh, ref int fileVersionLow, ref SERVICE_STATUS status)
		{
			installed = true;
			status.currentState = 4;
		}

		public CbFsGetVolumeSizeEvent OnGetVolumeSize;
		public CbFsGetVolumeLabelEvent OnGetVolumeLabel;
		public CbFsGetVolumeIdEvent OnGetVolumeId;
		public CbFsCreateFileEvent OnCreateFile;
		public CbFsCreateFileEvent OnOpenFile;
		public CbFsCloseFileEvent OnCloseFile;
		public CbFsGetFileInfoEvent OnGetFileInfo;
		public CbFsEnumerateDirectoryEvent OnEnumerateDirectory;
		public CbFsCloseDirectoryEnumerationEvent OnCloseDirectoryEnumeration;
		public CbFsSetSizeEvent OnSetAllocationSize;
		public CbFsSetSizeEvent OnSetEndOfFile;
		public CbFsSetFileAttributesEvent OnSetFileAttributes;
		public CbFsCanFileBeDeletedEvent OnCanFileBeDeleted;
		public CbFsDeleteFileEvent OnDeleteFile;
		public CbFsRenameOrMoveFileEvent OnRenameOrMoveFile;
		public CbFsReadFileEvent OnReadFile;
		public CbFsWriteFileEvent OnWriteFile;
		public CbFsIsDirectoryEmptyEvent OnIsDirectoryEmpty;

		public bool CallAllOpenCloseCallbacks;
		public bool CaseSensitiveFileNames;
		public bool SerializeCallbacks;
		public bool FileCacheEnabled;
		public bool MetaDataCacheEnabled;
		public bool NonexistentFilesCacheEnabled;
		public uint StorageCharacteristics;
		public CbFsStorageType StorageType;
		public uint ThreadPoolSize;

		public bool StoragePresent { get; private set; }
		public bool Active { get; private set; }
		public int MountingPointCount { get; private set; }

		public void CreateStorage()
		{
			if (!registered)
			{
				throw new ECBFSError(ErrorNotRegistered, "The driver is not registered.");
			}
			foreach (Delegate hook in new Delegate[] { OnGetVolumeSize, OnGetVolumeLabel, OnGetVolumeId, OnCreateFile, OnOpenFile, OnCloseFile, OnGetFileInfo, OnEnumerateDirectory, OnCloseDirectoryEnumeration, OnSetAllocationSize, OnSetEndOfFile, OnSetFileAttributes, OnCanFileBeDeleted, OnDeleteFile, OnRenameOrMoveFile, OnReadFile, OnWriteFile, OnIsDirectoryEmpty })
			{
				if (hook == null)
				{
					throw new ECBFSError(ErrorHookNotSet, "A required callback is not set.");
				}
			}
			this.StoragePresent = true;
		}

		public void MountMedia(int timeout)
		{
			this.Active = true;
		}

		public void AddMountingPoint(string mountingPoint, uint flags, LUID authenticationId)
		{
			this.MountingPointCount++;
		}

		public void DeleteMountingPoint(int index)
		{
			this.MountingPointCount--;
		}

		public void UnmountMedia(bool forceUnmount)
		{
			this.Active = false;
		}

		public void DeleteStorage(bool forceUnmount)
		{
			this.StoragePresent = false;
		}
	}
}
