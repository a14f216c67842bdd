using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Stored format: Base64 of an 8-byte check followed by the cipher bytes. The check is
/// Crc32.Compute over the cipher with the key, so Verify can test a password without decrypting.
/// </summary>
internal sealed class StringProtector
{
	#region Строковые константы и вспомогательные переменные

	private readonly byte[] key;
	private readonly byte[] iv;
	private long check;

	#endregion

	#region Конструктор

	/// <summary>
	/// Инициализирует обьект для шифрования и дешифрования строк.
	/// </summary>
	/// <param name="password">Пароль для шифрования и дешифрования строк.</param>
	public StringProtector(string password)
	{
		// The salt is the first 22 + password.Length characters of a table string, capped at the
		// whole string. For example, a 6-character password takes 28 characters, so the salt
		// depends on password length.
		byte[] salt = Encoding.ASCII.GetBytes(password.Length < StringTable.GetString(-231601831).Length - 22 ? StringTable.GetString(-231601831).Substring(0, 22 + password.Length) : StringTable.GetString(-231601831));
		// With only a password and salt, Rfc2898DeriveBytes uses 1000 iterations of HMAC-SHA1.
		Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt);
		// 32 bytes: the first 16 become the 128-bit key, the last 16 the IV. The same password
		// therefore always yields the same IV.
		byte[] keyAndIv = deriveBytes.GetBytes(32);
		key = new byte[16];
		System.Buffer.BlockCopy(keyAndIv, 0, key, 0, 16);
		iv = new byte[16];
		System.Buffer.BlockCopy(keyAndIv, 16, iv, 0, 16);
	}

	#endregion

	#region Доступ к переменной проверки

	private long GetCheck()
	{
		return check;
	}

	private void SetCheck(long value)
	{
		check = value;
	}

	private byte[] GetCheckBytes()
	{
		byte[] checkBytes = BitConverter.GetBytes(GetCheck());

		// The stored format depends on a prefix of exactly 8 bytes.
		if (checkBytes.Length != 8)
			throw new Exception(StringTable.GetString(-231601887) + checkBytes.Length);

		return checkBytes;
	}
	#endregion

	#region Методы

	public bool Verify(string text)
	{
		// Non-Base64 input throws FormatException. Fewer than 8 decoded bytes makes the copy below
		// throw.
		byte[] bytes = Convert.FromBase64String(text);
		byte[] checkBytes = new byte[8];
		Buffer.BlockCopy(bytes, 0, checkBytes, 0, checkBytes.Length);
		byte[] cipher = new byte[bytes.Length - 8];
		Buffer.BlockCopy(bytes, 8, cipher, 0, cipher.Length);
		// BitConverter uses machine byte order, matching how Encrypt wrote the prefix.
		long storedCheck = BitConverter.ToInt64(checkBytes, 0);
		// Overwrites this instance's check field.
		SetCheck(Crc32.Compute(cipher, key));
		return storedCheck.Equals(GetCheck());
	}

	/// <summary>
	/// Шифрует входную строку с паролем заданным при инициализации.
	/// </summary>
	/// <param name="text">Строка для шифрования.</param>
	/// <returns>Строковое представление зашифрованных данных.</returns>
	public string Encrypt(string text)
	{
		byte[] plain = Encoding.UTF8.GetBytes(text);
		byte[] cipher = CryptoHelper.TransformStreamCrypto(plain, key, iv, CipherMode.CBC, PaddingMode.PKCS7, CryptoStreamMode.Write);

		SetCheck(Crc32.Compute(cipher, key));

		// Length is 8 + cipher length. A 16-byte cipher gives 24 bytes, which is 32 Base64
		// characters.
		byte[] fullArray = new byte[GetCheckBytes().Length + cipher.Length];

		System.Buffer.BlockCopy(GetCheckBytes(), 0, fullArray, 0, GetCheckBytes().Length);
		System.Buffer.BlockCopy(cipher, 0, fullArray, GetCheckBytes().Length, cipher.Length);

		return Convert.ToBase64String(fullArray);
	}

	/// <summary>
	/// Дешифрует входную строку с паролем заданным при инициализации.
	/// </summary>
	/// <param name="text">Строка для дешифрования.</param>
	/// <returns>Строковое представление расшифрованных данных.</returns>
	public string Decrypt(string text)
	{
		// A wrong password fails the check, so DecryptingWithWrongPassword is thrown before any
		// decryption runs.
		if (!Verify(text))
		{
			throw new DecryptingWithWrongPassword(StringTable.GetString(-231602136));
		}

		// Decoded again, because Verify does not return its bytes.
		byte[] bytes = Convert.FromBase64String(text);

		byte[] cipher = new byte[bytes.Length - 8];

		Buffer.BlockCopy(bytes, 8, cipher, 0, cipher.Length);
		byte[] plain = CryptoHelper.TransformStreamCrypto(cipher, key, iv, CipherMode.CBC, PaddingMode.PKCS7, CryptoStreamMode.Read);
		return Encoding.UTF8.GetString(plain);
	}
	#endregion
}

/// <summary>
/// Thrown by StringProtector.Decrypt when the text was not encrypted with this password.
/// </summary>
internal sealed class DecryptingWithWrongPassword : Exception
{
	public DecryptingWithWrongPassword(string message) :
		base(message)
	{
	}
}
