/*
 * Holds the settings and key material of one vault, plus static cipher providers and tables that
 * every instance shares. One constructor starts a new vault from the given sizes and puts 20
 * random bytes in Key. The other stores a salt, unwraps the wrapped key with a password, logs, and
 * then starts a background thread that runs ClearPasswordKey.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public sealed partial class CryptoHelper
{
	#region Settings

	public int KeyLength;
	public int IterationCount;
	public int ChunkSize;
	public byte[] Salt;
	public byte[] Iv;
	public byte[] Key;
	public bool EncryptNames;
	private int readCount;
	private int writeCount;
	public int KeySizeBits = 128;
	public int DefaultRounds = 4;
	private Dictionary<string, string> encryptedNames = new Dictionary<string, string>();
	private Dictionary<string, string> decryptedNames = new Dictionary<string, string>();
	private Dictionary<string, string> encryptedPaths = new Dictionary<string, string>();
	private Dictionary<string, string> decryptedPaths = new Dictionary<string, string>();
	private Stopwatch readWatch = new Stopwatch();
	private Stopwatch writeWatch = new Stopwatch();

	#endregion

	#region Constructors

	/// <summary>
	/// A new vault: a random master key of keyLength bits and, in Key, a random 20-byte salt.
	/// IterationCount holds the key derivation rounds, ChunkSize the content chunk size.
	/// </summary>
	public CryptoHelper(int keyLength, int chunkSize, int iterationCount, bool encryptNames)
	{
		KeyLength = keyLength;
		IterationCount = iterationCount;
		ChunkSize = chunkSize;
		EncryptNames = encryptNames;
		Key = new byte[20];
		RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
		random.GetBytes(Key);
		InitializeConfig();
	}

	/// <summary>
	/// An existing vault: unwraps its master key with the password; a wrong password throws.
	/// </summary>
	public CryptoHelper(
		string password,
		string wrappedKey,
		int keyLength,
		int chunkSize,
		byte[] salt,
		int iterationCount,
		bool encryptNames)
	{
		KeyLength = keyLength;
		IterationCount = iterationCount;
		// Key first holds the stored salt. It is set, together with KeyLength and IterationCount,
		// before UnwrapMasterKey runs.
		Key = salt;
		ChunkSize = chunkSize;
		EncryptNames = encryptNames;

		// An exception here leaves the constructor before the log line and the thread start.
		// PasswordForm2.CheckMountPasswordHandler counts any such exception as a wrong password.
		UnwrapMasterKey(password, wrappedKey);
		AppHelper.LogInfo(StringTable.GetString(-231603376));

		System.Threading.Thread clearThread = new System.Threading.Thread(new System.Threading.ThreadStart(ClearPasswordKey));
		// A background thread does not keep the process alive once the foreground threads have
		// ended.
		clearThread.IsBackground = true;
		clearThread.Start();
	}
	#endregion

	#region Aes algorithm

	/// <summary>
	/// Because these fields are static, one provider instance is shared by all CryptoHelper objects
	/// and threads.
	/// </summary>
	private static RijndaelManaged aesProvForEnc = new RijndaelManaged();
	private static AesCryptoServiceProvider aesProvForCall = new AesCryptoServiceProvider();
	private static byte[] s_bEntropy = System.Text.Encoding.ASCII.GetBytes(StringTable.GetString(-231603778));
	#endregion

	#region Public, Private and less data

	public static string Signature = GetSHA1HashHex(StringTable.GetString(-231603723));
	public static byte[] PublicExponent = new byte[] { 1, 0, 1 };
	#endregion

	private static char[] charsOfHex = StringTable.GetString(-231604212).ToCharArray();
	private static char[] hexChars = StringTable.GetString(-231604193).ToCharArray();
	private static Dictionary<string, uint> crc32Table = null;
}
