/*
 * Typed accessors over the string-keyed store of ApplicationSettingsBase. Each property casts the
 * indexer's value to its own type. A read with no saved value yields the DefaultSettingValue text,
 * converted to that type. Every property is user-scoped, so each set changes the shared instance
 * in memory and reaches user.config only when Save is called on it.
 */
using System;
using System.Configuration;

namespace RenteVia.Properties
{
	/// <summary>
	/// The user's settings, kept per user in user.config.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// Synchronized wraps the single instance for use from several threads. Default always
		/// hands out this same object, so a change made anywhere is seen by every reader.
		/// </summary>
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// The default "True" is turned into a bool by the setting's converter, so the cast in the
		/// getter already gets a bool on the first read.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool updateRequired
		{
			// The indexer key must equal the property name exactly; with any other string the
			// lookup finds no setting and throws.
			get { return (bool)this["updateRequired"]; }
			set { this["updateRequired"] = value; }
		}

		/// <summary>
		/// This default parses to DateTime.MinValue, so a date that was never set compares earlier
		/// than any real date.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("0001-01-01T00:00:00")]
		public DateTime firstRunDate
		{
			get { return (DateTime)this["firstRunDate"]; }
			set { this["firstRunDate"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0001-01-01T00:00:00")]
		public DateTime nagFreeDate
		{
			get { return (DateTime)this["nagFreeDate"]; }
			set { this["nagFreeDate"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0001-01-01T00:00:00")]
		public DateTime nagBusinessDate
		{
			get { return (DateTime)this["nagBusinessDate"]; }
			set { this["nagBusinessDate"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0001-01-01T00:00:00")]
		public DateTime nagBusinessDateForAdCheck
		{
			get { return (DateTime)this["nagBusinessDateForAdCheck"]; }
			set { this["nagBusinessDateForAdCheck"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0001-01-01T00:00:00")]
		public DateTime nagBusinessDateForAdCheckLast
		{
			get { return (DateTime)this["nagBusinessDateForAdCheckLast"]; }
			set { this["nagBusinessDateForAdCheckLast"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int nagFreeCount
		{
			get { return (int)this["nagFreeCount"]; }
			set { this["nagFreeCount"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int nagBusinessCount
		{
			get { return (int)this["nagBusinessCount"]; }
			set { this["nagBusinessCount"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string lang
		{
			get { return (string)this["lang"]; }
			set { this["lang"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool apw
		{
			get { return (bool)this["apw"]; }
			set { this["apw"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool advancedMode
		{
			get { return (bool)this["advancedMode"]; }
			set { this["advancedMode"] = value; }
		}

		/// <summary>
		/// Holds the saved volume list as text. LoginDialog passes it through
		/// CryptoHelper.DecompressString and then verifies a typed password against the result.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string volumes
		{
			get { return (string)this["volumes"]; }
			set { this["volumes"] = value; }
		}

		/// <summary>
		/// The text "0, 0" goes through the Size type converter to a width of 0 and a height of 0,
		/// which equals Size.Empty.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("0, 0")]
		public System.Drawing.Size windowSize
		{
			get { return (System.Drawing.Size)this["windowSize"]; }
			set { this["windowSize"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool checkForUpdates
		{
			get { return (bool)this["checkForUpdates"]; }
			set { this["checkForUpdates"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool hideDotResources
		{
			get { return (bool)this["hideDotResources"]; }
			set { this["hideDotResources"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string serialNumber
		{
			get { return (string)this["serialNumber"]; }
			set { this["serialNumber"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string root
		{
			get { return (string)this["root"]; }
			set { this["root"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string mountPoint
		{
			get { return (string)this["mountPoint"]; }
			set { this["mountPoint"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string passphrase
		{
			get { return (string)this["passphrase"]; }
			set { this["passphrase"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string label
		{
			get { return (string)this["label"]; }
			set { this["label"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string checkKey
		{
			get { return (string)this["checkKey"]; }
			set { this["checkKey"] = value; }
		}
	}
}
