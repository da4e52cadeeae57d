using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace Melnoro.Ui
{
	/// <summary>
	/// A store for save games and their thumbnails: local files (PosSaveGameFile) or Steam Cloud
	/// (PosSaveGameSteam). SaveGame writes through the one set with SaveGame.SetSaveGameType.
	/// </summary>
	public interface ISaveGames
	{
		/// <summary>
		/// The save document, or null when the save is missing or unreadable.
		/// </summary>
		XmlDocument Load(string name);

		/// <summary>
		/// The save's thumbnail, or null when it has none.
		/// </summary>
		Texture2D LoadScreenshot(string name);

		/// <summary>
		/// Stores the document under the name, adding SaveGameName and SaveGameDate to its root.
		/// </summary>
		void Save(string name, XmlDocument xmlDoc);

		void SaveScreenshot(string name, Texture2D texture);

		/// <summary>
		/// False when there is no such save.
		/// </summary>
		bool Delete(string name);

		/// <summary>
		/// Every readable save, oldest first.
		/// </summary>
		List<SaveGameInfo> Saves { get; }
	}
}
