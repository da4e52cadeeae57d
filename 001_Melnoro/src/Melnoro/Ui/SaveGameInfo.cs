using System;
using Melnoro.Utilities;

namespace Melnoro.Ui
{
	/// <summary>
	/// One entry of a save list: the save's name and when it was made.
	/// </summary>
	public class SaveGameInfo
	{
		public string name;
		public DateTime timestamp;

		public SaveGameInfo(string name, DateTime timestamp, IXmlSerializable custom)
		{
			this.name = name;
			this.timestamp = timestamp;
		}

		/// <summary>
		/// Oldest first.
		/// </summary>
		public static int CompareSaveGameInfo(SaveGameInfo a, SaveGameInfo b)
		{
			return a.timestamp.CompareTo(b.timestamp);
		}
	}
}
