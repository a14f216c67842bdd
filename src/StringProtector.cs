using System;
using System.Security.Cryptography;
using System.Text;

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
	/// <param name="p">Пароль для шифрования и дешифрования строк.</param>
	public StringProtector(string p)
	{
		byte[] salt = Encoding.ASCII.GetBytes(p.Length < StringTable.GetString(-231601831).Length - 22 ? StringTable.GetString(-231601831).Substring(0, 22 + p.Length) : StringTable.GetString(-231601831));
		Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(p, salt);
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

	private void SetCheck(long _check)
	{
		check = _check;
	}

	private byte[] GetCheckBytes()
	{
		byte[] checkBytes = BitConverter.GetBytes(GetCheck());

		if (checkBytes.Length != 8)
			throw new Exception(StringTable.GetString(-231601887) + checkBytes.Length);

		return checkBytes;
	}
	#endregion

	#region Методы

	public bool Verify(string e)
	{
		byte[] trueInitStr = Convert.FromBase64String(e);
		byte[] checkBytes = new byte[8];
		Buffer.BlockCopy(trueInitStr, 0, checkBytes, 0, checkBytes.Length);
		byte[] initStr = new byte[trueInitStr.Length - 8];
		Buffer.BlockCopy(trueInitStr, 8, initStr, 0, initStr.Length);
		long vCheck = BitConverter.ToInt64(checkBytes, 0);
		SetCheck(Crc32.Compute(initStr, key));
		return vCheck.Equals(GetCheck());
	}

	/// <summary>
	/// Шифрует входную строку с паролем заданным при инициализации.
	/// </summary>
	/// <param name="e">Строка для шифрования.</param>
	/// <returns>Строковое представление зашифрованных данных.</returns>
	public string Encrypt(string e)
	{
		byte[] arInput = Encoding.UTF8.GetBytes(e);
		byte[] toParse = CryptoHelper.TransformStreamCrypto(arInput, key, iv, CipherMode.CBC, PaddingMode.PKCS7, CryptoStreamMode.Write);

		SetCheck(Crc32.Compute(toParse, key));

		byte[] fullArray = new byte[GetCheckBytes().Length + toParse.Length];

		System.Buffer.BlockCopy(GetCheckBytes(), 0, fullArray, 0, GetCheckBytes().Length);
		System.Buffer.BlockCopy(toParse, 0, fullArray, GetCheckBytes().Length, toParse.Length);

		return Convert.ToBase64String(fullArray);
	}

	/// <summary>
	/// Дешифрует входную строку с паролем заданным при инициализации.
	/// </summary>
	/// <param name="e">Строка для дешифрования.</param>
	/// <returns>Строковое представление расшифрованных данных.</returns>
	public string Decrypt(string e)
	{
		if (!Verify(e))
		{
			throw new DecryptingWithWrongPassword(StringTable.GetString(-231602136));
		}

		byte[] trueInitStr = Convert.FromBase64String(e);

		byte[] initStr = new byte[trueInitStr.Length - 8];

		Buffer.BlockCopy(trueInitStr, 8, initStr, 0, initStr.Length);
		byte[] dencoded = CryptoHelper.TransformStreamCrypto(initStr, key, iv, CipherMode.CBC, PaddingMode.PKCS7, CryptoStreamMode.Read);
		return Encoding.UTF8.GetString(dencoded);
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
