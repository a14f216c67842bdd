using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;

public sealed partial class CryptoHelper
{
	/// <summary>
	/// Bytes at the start of every encrypted file: that file's random IV.
	/// </summary>
	public const int FileHeaderLength = 16;

	// Lower case only, so encrypted names stay distinct on file systems that ignore case.
	private const string NameAlphabet = "abcdefghijklmnopqrstuvwxyz234567";

	private byte[] masterKey;
	private byte[] passwordKey;
	private byte[] nameKey;
	private HMACSHA256 nameMac;
	private ICryptoTransform contentCipher;

	#region Master key

	/// <summary>
	/// Creates the master key when there is none yet (a new vault) and the keys used for names
	/// and content.
	/// </summary>
	private void InitializeConfig()
	{
		if (masterKey == null)
		{
			masterKey = new byte[KeyLength / 8];
			new RNGCryptoServiceProvider().GetBytes(masterKey);
		}
		HMACSHA256 derive = new HMACSHA256(masterKey);
		nameKey = derive.ComputeHash(new byte[] { 1 });
		nameMac = new HMACSHA256(derive.ComputeHash(new byte[] { 2 }));
		lock (aesProvForEnc)
		{
			aesProvForEnc.Mode = CipherMode.ECB;
			aesProvForEnc.Padding = PaddingMode.None;
			contentCipher = aesProvForEnc.CreateEncryptor(masterKey, new byte[16]);
		}
	}

	/// <summary>
	/// The key-encryption key: PBKDF2 of the password with the salt (Key), IterationCount rounds.
	/// </summary>
	private byte[] DeriveKey(string password)
	{
		using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, Key, IterationCount))
		{
			return derive.GetBytes(KeyLength / 8);
		}
	}

	/// <summary>
	/// The master key wrapped (AES key wrap, RFC 3394) under the key derived from the password, as
	/// base64.
	/// </summary>
	public string WrapKey(string password)
	{
		return Convert.ToBase64String(EncryptedXml.EncryptKey(masterKey, new RijndaelManaged { Key = DeriveKey(password) }));
	}

	/// <summary>
	/// The byte count of the wrapped key: the key wrap adds 8 bytes.
	/// </summary>
	public int GetKeyLength()
	{
		return KeyLength / 8 + 8;
	}

	/// <summary>
	/// Unwraps the master key. The key wrap's integrity check fails for a wrong password, which
	/// throws with the wrong-password marker in Data[0].
	/// </summary>
	private void UnwrapMasterKey(string password, string wrappedKey)
	{
		// A password that is not kept is null here: as wrong as any other.
		passwordKey = DeriveKey(password ?? string.Empty);
		try
		{
			masterKey = EncryptedXml.DecryptKey(Convert.FromBase64String(wrappedKey), new RijndaelManaged { Key = passwordKey });
		}
		catch (CryptographicException)
		{
			CryptoException wrongPassword = new CryptoException();
			wrongPassword.Data[0] = StringTable.GetString(-231601014);
			throw wrongPassword;
		}
		InitializeConfig();
	}

	/// <summary>
	/// Runs in the background after a successful unwrap and only wipes the password-derived key;
	/// nothing waits for it.
	/// </summary>
	private void ClearPasswordKey()
	{
		Array.Clear(passwordKey, 0, passwordKey.Length);
	}

	#endregion

	#region Names

	/// <summary>
	/// Deterministic: the IV is the name's keyed hash, so the same name always gives the same
	/// text. The result is base32 of IV and AES-CBC cipher text.
	/// </summary>
	public string EncryptName(string name)
	{
		string result;
		lock (encryptedNames)
		{
			if (encryptedNames.TryGetValue(name, out result))
			{
				return result;
			}
		}
		byte[] plain = Encoding.UTF8.GetBytes(name);
		byte[] data = new byte[16];
		lock (nameMac)
		{
			Buffer.BlockCopy(nameMac.ComputeHash(plain), 0, data, 0, 16);
		}
		byte[] cipher = TransformStreamCrypto(plain, nameKey, data, CipherMode.CBC, PaddingMode.PKCS7, CryptoStreamMode.Write);
		Array.Resize(ref data, 16 + cipher.Length);
		Buffer.BlockCopy(cipher, 0, data, 16, cipher.Length);

		StringBuilder text = new StringBuilder();
		int buffer = 0;
		int bits = 0;
		foreach (byte b in data)
		{
			buffer = (buffer << 8) | b;
			bits += 8;
			while (bits >= 5)
			{
				bits -= 5;
				text.Append(NameAlphabet[(buffer >> bits) & 31]);
			}
		}
		if (bits > 0)
		{
			text.Append(NameAlphabet[(buffer << (5 - bits)) & 31]);
		}
		result = text.ToString();
		lock (encryptedNames)
		{
			encryptedNames[name] = result;
			decryptedNames[result] = name;
		}
		return result;
	}

	/// <summary>
	/// Throws CryptoException when the name is not a valid encrypted name: it must decrypt and
	/// encrypt back to exactly the same text, which also checks the keyed hash in its IV.
	/// </summary>
	public string DecryptName(string name)
	{
		string result;
		lock (encryptedNames)
		{
			if (decryptedNames.TryGetValue(name, out result))
			{
				return result;
			}
		}
		try
		{
			MemoryStream data = new MemoryStream();
			int buffer = 0;
			int bits = 0;
			foreach (char c in name)
			{
				// A character outside the alphabet gives garbage here; the check below rejects it.
				buffer = (buffer << 5) | NameAlphabet.IndexOf(c);
				bits += 5;
				if (bits >= 8)
				{
					bits -= 8;
					data.WriteByte((byte)(buffer >> bits));
				}
			}
			byte[] bytes = data.ToArray();
			byte[] iv = new byte[16];
			Buffer.BlockCopy(bytes, 0, iv, 0, 16);
			byte[] cipher = new byte[bytes.Length - 16];
			Buffer.BlockCopy(bytes, 16, cipher, 0, cipher.Length);
			result = Encoding.UTF8.GetString(TransformStreamCrypto(cipher, nameKey, iv, CipherMode.CBC, PaddingMode.PKCS7, CryptoStreamMode.Read));
		}
		catch (Exception)
		{
			throw new CryptoException();
		}
		if (EncryptName(result) != name)
		{
			throw new CryptoException();
		}
		return result;
	}

	/// <summary>
	/// Encrypts each segment of a relative path; the '\' and '/' separators and empty segments
	/// stay as they are.
	/// </summary>
	public string EncryptPath(string relativePath)
	{
		string result;
		lock (encryptedPaths)
		{
			if (encryptedPaths.TryGetValue(relativePath, out result))
			{
				return result;
			}
		}
		StringBuilder path = new StringBuilder();
		foreach (string part in Regex.Split(relativePath, @"([\\/])"))
		{
			path.Append(part.Length == 0 || part == "\\" || part == "/" ? part : EncryptName(part));
		}
		result = path.ToString();
		lock (encryptedPaths)
		{
			encryptedPaths[relativePath] = result;
		}
		return result;
	}

	#endregion

	#region Content

	public byte[] CreateFileHeader()
	{
		byte[] header = new byte[FileHeaderLength];
		new RNGCryptoServiceProvider().GetBytes(header);
		return header;
	}

	/// <summary>
	/// En- or decrypts (the same operation) buffer[offset..offset+count) in place as the plain
	/// bytes at file position `position` (0 = first byte after the header). AES in counter mode per
	/// chunk of ChunkSize bytes: the chunk's IV is the encrypted header with the chunk number mixed in,
	/// its counter the block number inside the chunk.
	/// </summary>
	public void TransformContent(byte[] header, long position, byte[] buffer, int offset, int count)
	{
		while (count > 0)
		{
			long chunk = position / ChunkSize;
			int inChunk = (int)(position % ChunkSize);
			int length = Math.Min(count, ChunkSize - inChunk);
			int firstBlock = inChunk / 16;
			int blocks = (inChunk + length + 15) / 16 - firstBlock;
			byte[] iv = (byte[])header.Clone();
			for (int i = 0; i < 8; i++)
			{
				iv[8 + i] ^= (byte)(chunk >> (56 - 8 * i));
			}
			byte[] counters = new byte[blocks * 16];
			byte[] stream = new byte[blocks * 16];
			lock (contentCipher)
			{
				contentCipher.TransformBlock(iv, 0, 16, counters, 0);
				uint low = (uint)(counters[12] << 24 | counters[13] << 16 | counters[14] << 8 | counters[15]);
				for (int b = blocks - 1; b >= 0; b--)
				{
					Buffer.BlockCopy(counters, 0, counters, b * 16, 12);
					uint counter = low + (uint)(firstBlock + b);
					for (int i = 0; i < 4; i++)
					{
						counters[b * 16 + 12 + i] = (byte)(counter >> (24 - 8 * i));
					}
				}
				contentCipher.TransformBlock(counters, 0, counters.Length, stream, 0);
			}
			int skip = inChunk % 16;
			for (int i = 0; i < length; i++)
			{
				buffer[offset + i] ^= stream[skip + i];
			}
			position += length;
			offset += length;
			count -= length;
		}
	}

	#endregion

	#region Helpers

	/// <summary>
	/// AES over the whole data: CryptoStreamMode.Write encrypts, Read decrypts.
	/// </summary>
	public static byte[] TransformStreamCrypto(byte[] data, byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, CryptoStreamMode direction)
	{
		ICryptoTransform transform;
		lock (aesProvForCall)
		{
			aesProvForCall.Mode = mode;
			aesProvForCall.Padding = padding;
			transform = direction == CryptoStreamMode.Write ? aesProvForCall.CreateEncryptor(key, iv) : aesProvForCall.CreateDecryptor(key, iv);
		}
		using (transform)
		{
			return transform.TransformFinalBlock(data, 0, data.Length);
		}
	}

	/// <summary>
	/// Gzip of the UTF-8 text, as base64.
	/// </summary>
	public static string CompressString(string text)
	{
		MemoryStream output = new MemoryStream();
		using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			zip.Write(data, 0, data.Length);
		}
		return Convert.ToBase64String(output.ToArray());
	}

	public static string DecompressString(string text)
	{
		MemoryStream output = new MemoryStream();
		using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress))
		{
			zip.CopyTo(output);
		}
		return Encoding.UTF8.GetString(output.ToArray());
	}

	/// <summary>
	/// A legacy setting stored with DPAPI for the current user, as base64.
	/// </summary>
	public static string DecodeSetting(string setting)
	{
		return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(setting), s_bEntropy, DataProtectionScope.CurrentUser));
	}

	public static byte[] HashBytes(byte[] data)
	{
		using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
		{
			return sha1.ComputeHash(data);
		}
	}

	public static string GetSHA1HashHex(string text)
	{
		return AppHelper.ToHexString(HashBytes(Encoding.UTF8.GetBytes(text)));
	}

	public static string HashSerial(string serial)
	{
		return GetSHA1HashHex(serial);
	}

	#endregion

	#region Signatures

	public static byte[] DecodeSerial(string serial)
	{
		return Convert.FromBase64String(serial);
	}

	/// <summary>
	/// Checks a base64 RSA signature of the UTF-8 text with the program's public key.
	/// </summary>
	public static bool VerifySignature(string text, string signature)
	{
		return VerifySerialSignature(Encoding.UTF8.GetBytes(text), Convert.FromBase64String(signature));
	}

	/// <summary>
	/// RSA with SHA-1 over the data; the public key is the modulus in hex (Signature) and
	/// PublicExponent.
	/// </summary>
	public static bool VerifySerialSignature(byte[] data, byte[] signature)
	{
		byte[] modulus = new byte[Signature.Length / 2];
		for (int i = 0; i < modulus.Length; i++)
		{
			modulus[i] = Convert.ToByte(Signature.Substring(2 * i, 2), 16);
		}
		using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
		{
			rsa.ImportParameters(new RSAParameters { Modulus = modulus, Exponent = PublicExponent });
			return rsa.VerifyData(data, new SHA1CryptoServiceProvider(), signature);
		}
	}

	#endregion
}
