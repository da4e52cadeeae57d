using System;
using Melnoro.Utilities;

namespace Melnoro.Ui
{
	/// <summary>
	/// One entry of a save list: the save's name, when it was made and, if read, its custom save
	/// elements.
	/// </summary>
	public class SaveGameInfo
	{
		public string name;
		public DateTime timestamp;
		public IXmlSerializable custom;

		public SaveGameInfo(string name, DateTime timestamp, IXmlSerializable custom)
		{
			this.name = name;
			this.timestamp = timestamp;
			this.custom = custom;
		}

		/// <summary>
		/// Oldest first; saves made at the same time go by name.
		/// </summary>
		public static int CompareSaveGameInfo(SaveGameInfo a, SaveGameInfo b)
		{
			int result = a.timestamp.CompareTo(b.timestamp);
			if (result == 0)
			{
				result = string.CompareOrdinal(a.name, b.name);
			}
			return result;
		}
	}
}
