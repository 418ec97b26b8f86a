using System;
using SQLite;

namespace miriLio.Settings
{
	/// <summary>
	/// The one stored row of the phone's settings (MobileDatabase.Settings).
	/// </summary>
	public class AppSettings
	{
		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }

		/// <summary>
		/// The blue ("Niebieski") theme: gold logo, white tiles and the gradient background.
		/// </summary>
		public bool UseCustomTheme { get; set; }

		/// <summary>
		/// 1 selects the dark theme; -1, or 0 before any choice, the light one.
		/// </summary>
		public int IsAndroidDark { get; set; }

		public bool AutoLogin { get; set; }

		/// <summary>
		/// Login and Password hold the credentials only while this is set.
		/// </summary>
		public bool IsRemembered { get; set; }

		public string Login { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// Null until the user has chosen.
		/// </summary>
		public bool? RegisterPushup { get; set; }

		/// <summary>
		/// When cancelled classes were last checked.
		/// </summary>
		public DateTime LastCCDate { get; set; }
	}
}
