using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using miriLio.Settings;

namespace miriLio.Data
{
	/// <summary>
	/// The phone's own database: the settings row and the checklist's notes, in one SQLite file
	/// in the personal folder.
	/// </summary>
	public class MobileDatabase
	{
		SQLiteConnection database;

		/// <summary>
		/// The one settings row; changes are stored by SaveSettings.
		/// </summary>
		public AppSettings Settings { get; private set; }

		public MobileDatabase()
		{
			var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "miriLio.db3");
			database = new SQLiteConnection(path);
			database.CreateTable<AppSettings>();
			database.CreateTable<TodoItem>();

			// The first start stores a row with the defaults, so SaveSettings can always update.
			Settings = database.Table<AppSettings>().FirstOrDefault();
			if (Settings == null)
			{
				Settings = new AppSettings();
				database.Insert(Settings);
			}
		}

		public void SaveSettings()
		{
			database.Update(Settings);
		}

		/// <summary>
		/// A new item (ID 0) is inserted and gets its ID; a stored one is updated.
		/// </summary>
		public void SaveItem(TodoItem item)
		{
			if (item.ID == 0)
			{
				database.Insert(item);
			}
			else
			{
				database.Update(item);
			}
		}

		public List<TodoItem> GetItems(string programmeId)
		{
			return database.Query<TodoItem>("SELECT * FROM [TodoItem] WHERE [ProgrammeId] = ?", programmeId);
		}
	}
}
