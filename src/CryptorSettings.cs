/*
 * Keeps the settings of an encrypted key file and stores them as an XML file, reading them back
 * with strict checks. Save calls WriteFile, which builds the whole XML document from the fields,
 * then reloads the file through Load and compares the wrapped key and salt to confirm the write.
 * Load rebuilds an instance, validates each value as it goes and wraps any failure in one
 * exception with a localized prefix. The helper methods read and build single XML elements, and
 * HasConfigFiles checks a folder for either key file name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Reflection;
using Alphaleonis.Win32.Filesystem;

public sealed class CryptorSettings
{
	public static string PrimaryConfigFileName = "masterkey.bc";
	public static string BackupConfigFileName = "masterkey.cbx";
	/// <summary>
	/// Maps a key size in bits to an XML Encryption algorithm URI for AES in CBC mode; only 128,
	/// 192 and 256 have entries.
	/// </summary>
	public static Dictionary<int, string> KeySizeNames = new Dictionary<int, string>
	{
		{
			128,
			"http://www.w3.org/2001/04/xmlenc#aes128-cbc"
		},
		{
			192,
			"http://www.w3.org/2001/04/xmlenc#aes192-cbc"
		},
		{
			256,
			"http://www.w3.org/2001/04/xmlenc#aes256-cbc"
		}
	};
	public string DerivationMode = "PKCS#1.5";
	public int FormatMajor = 2;
	public int FormatMinor = 1;
	public int KeySizeBits = 256;
	public int ChunkSize = 4096;
	public bool CompressionEnabled = false;
	public bool ChecksumEnabled = false;
	public bool LegacyModeEnabled = false;
	public int ExtraBlockCount = 0;
	public int ExtraBlockSize = 0;
	public bool VerifyOnSave = true;
	public int KeyLengthBytes = 0;
	public string WrappedKey;
	public int SaltLength;
	public string Salt;
	public int Iterations = 5000;
	public int RetryDelay = 500;
	/// <summary>
	/// The key file format as "major.minor".
	/// </summary>
	public string Version
	{
		get { return this.FormatMajor + "." + this.FormatMinor; }
	}
	public bool IsDefaultMode()
	{
		return this.DerivationMode == "PKCS#1.5";
	}
	/// <summary>
	/// The two presets match what Load accepts: "PKCS#1" must be exactly version 1.0, while
	/// "PKCS#1.5" only needs a major version of at least 1.
	/// </summary>
	public void SetDefaultMode(bool defaultMode)
	{
		if (defaultMode)
		{
			this.DerivationMode = "PKCS#1.5";
			this.FormatMajor = 2;
			this.FormatMinor = 1;
			return;
		}
		this.DerivationMode = "PKCS#1";
		this.FormatMajor = 1;
		this.FormatMinor = 0;
	}
	public byte[] GetSaltBytes()
	{
		return System.Convert.FromBase64String(this.Salt);
	}
	/// <summary>
	/// Sets the length together with the Base64 text, so Load's check that the decoded salt is
	/// SaltLength bytes long passes for a file written from these fields.
	/// </summary>
	public void SetSalt(byte[] salt)
	{
		this.Salt = System.Convert.ToBase64String(salt);
		this.SaltLength = salt.Length;
	}
	/// <summary>
	/// Tries the write a second time if the first attempt throws. Only the second failure reaches
	/// the caller, wrapped in a localized exception with the inner error kept.
	/// </summary>
	public void Save(string filepath)
	{
		try
		{
			this.WriteFile(filepath);
		}
		catch (System.Exception)
		{
			try
			{
				this.WriteFile(filepath);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(LocalizedResources.GetText70(), ex);
			}
		}
	}
	/// <summary>
	/// Recreates the file from scratch, then reads it back to check it.
	/// </summary>
	private void WriteFile(string filepath)
	{
		using (System.IO.FileStream fileStream = File.Create(filepath))
		{
			XmlTextWriter xmlTextWriter = new XmlTextWriter(fileStream, new UTF8Encoding(false));
			xmlTextWriter.Formatting = Formatting.Indented;
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null));
				xmlDocument.AppendChild(xmlDocument.CreateDocumentType("BoxCryptorKeyFile", null, null, null));
				XmlElement xmlElement = xmlDocument.CreateElement("BoxCryptorKeyFile");
				xmlElement.SetAttribute("Scheme", "urn:Fenvivia-BoxCryptor:xml:KeyFile");
				xmlElement.SetAttribute("Version", "Fenvivia-BoxCryptor:KeyFile");
				xmlDocument.AppendChild(xmlElement);
				XmlElement xmlElement2 = xmlDocument.CreateElement("Metadata");
				xmlElement2.SetAttribute("Id", "BigEndian");
				xmlElement2.SetAttribute("type", "BigEndian");
				xmlElement2.SetAttribute("Version", "1.0");
				xmlElement.AppendChild(xmlElement2);
				// Several element names differ from the fields they hold: for example "DkRounds"
				// stores KeySizeBits and "IvRoundLength" stores ChunkSize. Load reads the same
				// names back into the same fields, so the two methods must change together.
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "Version", StringTable.GetString(-231595101)));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "Application", "BoxCryptor+Classic+" + Assembly.GetExecutingAssembly().GetName().Version.ToString()));
				XmlElement xmlElement3 = xmlDocument.CreateElement("keyEncryptionMethods");
				xmlElement3.SetAttribute("Id", "keyEncryptionMethods");
				xmlElement3.SetAttribute("type", "BigEndian");
				xmlElement3.SetAttribute("Version", "BigEndian");
				xmlElement3.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "algorithm", "RSA"));
				xmlElement3.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "encoding", "PKCS#1"));
				xmlElement3.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "endian", "BigEndian"));
				xmlElement2.AppendChild(xmlElement3);
				XmlElement xmlElement4 = xmlDocument.CreateElement("PublicKeyEncryptionMethod");
				xmlElement4.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "algorithm", this.DerivationMode));
				xmlElement4.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "encoding", this.FormatMajor.ToString()));
				xmlElement4.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "endian", this.FormatMinor.ToString()));
				xmlElement2.AppendChild(xmlElement4);
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "DkRounds", this.KeySizeBits.ToString()));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "IvRoundLength", this.ChunkSize.ToString()));
				// Flags are written as 0 or 1 because Load parses them as integers through
				// ParseFlag.
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "Compression", Convert.ToInt32(this.CompressionEnabled).ToString()));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "DupFileNames", Convert.ToInt32(this.ChecksumEnabled).ToString()));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "FileId", Convert.ToInt32(this.LegacyModeEnabled).ToString()));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "SaltLength", this.ExtraBlockCount.ToString()));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "IvLength", this.ExtraBlockSize.ToString()));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "HmacEnabled", Convert.ToInt32(this.VerifyOnSave).ToString()));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "HmacLength", this.KeyLengthBytes.ToString()));
				// The trailing newline is removed by Trim in Load, so the round-trip comparison
				// below still sees equal strings.
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "HmacValue", this.WrappedKey + "\n"));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "KeyLength", this.SaltLength.ToString()));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "KeyValue", this.Salt + "\n"));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "BcCountValue", this.Iterations.ToString()));
				xmlElement2.AppendChild(CryptorSettings.CreateTextElement(xmlDocument, "CloudCountValue", this.RetryDelay.ToString()));
				xmlDocument.Save(xmlTextWriter);
			}
			finally
			{
				// The writer and stream are closed before the reload so that Load reads the
				// complete file.
				xmlTextWriter.Close();
				fileStream.Close();
			}
			// If the reloaded key or salt differs from the values in memory, the write counts as
			// failed and Save retries it.
			CryptorSettings written = CryptorSettings.Load(filepath);
			if (written.WrappedKey != this.WrappedKey || written.Salt != this.Salt)
			{
				throw new System.Exception(LocalizedResources.GetText65());
			}
		}
	}
	public static XmlElement CreateTextElement(XmlDocument document, string name, string text)
	{
		return CryptorSettings.CreateTextElement(document, name, text, null);
	}
	/// <summary>
	/// InnerText is set after the attributes, and the XML library escapes it. A null attributes
	/// dictionary adds no attributes.
	/// </summary>
	public static XmlElement CreateTextElement(XmlDocument document, string name, string text, Dictionary<string, string> attributes)
	{
		XmlElement xmlElement = document.CreateElement(name);
		if (attributes != null)
		{
			foreach (KeyValuePair<string, string> attribute in attributes)
			{
				xmlElement.SetAttribute(attribute.Key, attribute.Value);
			}
		}
		xmlElement.InnerText = text;
		return xmlElement;
	}
	public static CryptorSettings Load(string filepath)
	{
		System.IO.FileStream fileStream = null;
		try
		{
			CryptorSettings settings = new CryptorSettings();
			fileStream = File.OpenRead(Path.GetFullPath(filepath));
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, the DOCTYPE and any external resources it names are not fetched
			// while the file loads.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(fileStream);
			// The XmlNodeList indexer returns null when there is no match, so a missing "Metadata"
			// element falls through to the alternative "BCMetaData" name.
			XmlNode xmlNode = xmlDocument.DocumentElement.GetElementsByTagName("Metadata")[0];
			if (xmlNode == null)
			{
				xmlNode = xmlDocument.DocumentElement.GetElementsByTagName("BCMetaData")[0];
			}
			if (xmlNode == null)
			{
				throw new System.Exception(LocalizedResources.GetText69());
			}
			XmlNode xmlNode2 = xmlNode["keyEncryptionMethods"];
			if (xmlNode2 == null)
			{
				throw new System.Exception(LocalizedResources.GetText68());
			}
			// The key encryption method must match the fixed values that WriteFile always writes,
			// and any other value is rejected.
			if (CryptorSettings.GetChildText(xmlNode2, "algorithm") != "RSA" || CryptorSettings.GetChildText(xmlNode2, "encoding") != "PKCS#1" || CryptorSettings.GetChildText(xmlNode2, "endian") != "BigEndian")
			{
				throw new System.Exception(LocalizedResources.GetText74());
			}
			XmlNode xmlNode3 = xmlNode["PublicKeyEncryptionMethod"];
			if (xmlNode3 == null)
			{
				throw new System.Exception(LocalizedResources.GetText67());
			}
			settings.DerivationMode = CryptorSettings.GetChildText(xmlNode3, "algorithm");
			if (settings.DerivationMode != "PKCS#1" && settings.DerivationMode != "PKCS#1.5")
			{
				throw new System.Exception(LocalizedResources.GetText71());
			}
			// A missing element gives null from GetChildText, and Convert.ToInt32 turns null into
			// 0. For "PKCS#1.5" that 0 major version fails the check below.
			settings.FormatMajor = System.Convert.ToInt32(CryptorSettings.GetChildText(xmlNode3, "encoding"));
			settings.FormatMinor = System.Convert.ToInt32(CryptorSettings.GetChildText(xmlNode3, "endian"));
			if (settings.DerivationMode == "PKCS#1" && (settings.FormatMajor != 1 || settings.FormatMinor != 0))
			{
				throw new System.Exception(LocalizedResources.GetText72());
			}
			if (settings.DerivationMode == "PKCS#1.5" && settings.FormatMajor < 1)
			{
				throw new System.Exception(LocalizedResources.GetText72());
			}
			settings.KeySizeBits = System.Convert.ToInt32(CryptorSettings.GetChildText(xmlNode, "DkRounds"));
			// The accepted sizes are 128, 192, 256 and 512, and any other value is rejected.
			if (System.Array.IndexOf(new int[]
			{
				128,
				192,
				256,
				512
			}, settings.KeySizeBits) == -1)
			{
				throw new System.Exception(LocalizedResources.GetText75());
			}
			settings.ChunkSize = System.Convert.ToInt32(CryptorSettings.GetChildText(xmlNode, "IvRoundLength"));
			// The chunk size must be a multiple of 16: 4096 passes, while 4100 leaves a remainder
			// of 4 and is rejected.
			if (settings.ChunkSize % 16 > 0)
			{
				throw new System.Exception(LocalizedResources.GetText73());
			}
			// The next five settings must be off or zero; a file that turns any of them on is
			// refused instead of loaded.
			settings.CompressionEnabled = CryptorSettings.ParseFlag(CryptorSettings.GetChildText(xmlNode, "Compression"));
			if (settings.CompressionEnabled)
			{
				throw new System.Exception(LocalizedResources.GetText77());
			}
			settings.ChecksumEnabled = CryptorSettings.ParseFlag(CryptorSettings.GetChildText(xmlNode, "DupFileNames"));
			if (settings.ChecksumEnabled)
			{
				throw new System.Exception(LocalizedResources.GetText64());
			}
			settings.LegacyModeEnabled = CryptorSettings.ParseFlag(CryptorSettings.GetChildText(xmlNode, "FileId"));
			if (settings.LegacyModeEnabled)
			{
				throw new System.Exception(LocalizedResources.GetText66());
			}
			settings.ExtraBlockCount = System.Convert.ToInt32(CryptorSettings.GetChildText(xmlNode, "SaltLength"));
			if (settings.ExtraBlockCount > 0)
			{
				throw new System.Exception(LocalizedResources.GetText62());
			}
			settings.ExtraBlockSize = System.Convert.ToInt32(CryptorSettings.GetChildText(xmlNode, "IvLength"));
			if (settings.ExtraBlockSize > 0)
			{
				throw new System.Exception(LocalizedResources.GetText63());
			}
			settings.VerifyOnSave = CryptorSettings.ParseFlag(CryptorSettings.GetChildText(xmlNode, "HmacEnabled"));
			settings.KeyLengthBytes = System.Convert.ToInt32(CryptorSettings.GetChildText(xmlNode, "HmacLength"));
			// The stored text is Base64. Its decoded byte count must equal KeyLengthBytes; for
			// example, 44 Base64 characters decode to 32 bytes. A missing element makes Trim
			// throw, and the catch below wraps that error too.
			settings.WrappedKey = CryptorSettings.GetChildText(xmlNode, "HmacValue").Trim();
			if (System.Convert.FromBase64String(settings.WrappedKey).Length != settings.KeyLengthBytes)
			{
				throw new System.Exception(LocalizedResources.GetText76());
			}
			settings.SaltLength = System.Convert.ToInt32(CryptorSettings.GetChildText(xmlNode, "KeyLength"));
			settings.Salt = CryptorSettings.GetChildText(xmlNode, "KeyValue").Trim();
			if (System.Convert.FromBase64String(settings.Salt).Length != settings.SaltLength)
			{
				throw new System.Exception(LocalizedResources.GetText76());
			}
			settings.Iterations = System.Convert.ToInt32(CryptorSettings.GetChildText(xmlNode, "BcCountValue"));
			settings.RetryDelay = System.Convert.ToInt32(CryptorSettings.GetChildText(xmlNode, "CloudCountValue"));
			return settings;
		}
		catch (System.Exception ex)
		{
			// Every error, including validation, parse and I/O errors, comes out as one exception
			// whose message is prefixed by localized text and keeps the original as the inner
			// exception.
			throw new System.Exception(LocalizedResources.GetText61() + " " + ex.Message, ex);
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
		}
	}
	public static string GetAttributeValue(XmlNode node, string name)
	{
		if (node.Attributes[name] != null)
		{
			return node.Attributes[name].InnerText;
		}
		return null;
	}
	/// <summary>
	/// Returns the text of the first direct child with that name, or null when there is none.
	/// </summary>
	private static string GetChildText(XmlNode node, string name)
	{
		if (node[name] != null)
		{
			return node[name].InnerText;
		}
		return null;
	}
	/// <summary>
	/// Any nonzero integer means true. Null gives false, and text that is not a number throws a
	/// FormatException.
	/// </summary>
	private static bool ParseFlag(string value)
	{
		return System.Convert.ToBoolean(System.Convert.ToInt32(value));
	}
	/// <summary>
	/// Either the primary or the backup file name is enough for this to return true.
	/// </summary>
	public static bool HasConfigFiles(string folder)
	{
		return File.Exists(System.IO.Path.Combine(folder, CryptorSettings.PrimaryConfigFileName)) || File.Exists(System.IO.Path.Combine(folder, CryptorSettings.BackupConfigFileName));
	}
}
