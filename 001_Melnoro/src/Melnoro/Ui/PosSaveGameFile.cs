using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using System.IO;
using Melnoro;
using Melnoro.Utilities;

namespace Melnoro.Ui
{
	/// <summary>
	/// Keeps saves and thumbnails as local files in persistentDataPath: save "Slot1" is
	/// "slot1.sav" with thumbnail "slot1.png". The local twin of PosSaveGameSteam, and the store
	/// used unless Steam Cloud is picked.
	/// </summary>
	public class PosSaveGameFile : ISaveGames
	{
		public PosSaveGameFile()
		{
		}

		protected virtual string GetSavePath()
		{
			return Application.persistentDataPath;
		}

		/// <summary>
		/// The file name is lowercased, as on Steam, so names that differ only by case map to one
		/// file.
		/// </summary>
		protected virtual string GetSaveGamePath(string filename)
		{
			return Path.Combine(GetSavePath(), (filename + "." + fileExtension).ToLower());
		}

		protected virtual string GetScreenshotPath(string filename)
		{
			return Path.Combine(GetSavePath(), (filename + "." + imgExtension).ToLower());
		}

		public XmlDocument Load(string name)
		{
			return Load(name, false);
		}

		/// <summary>
		/// With isFull set, name is an existing file path from Saves and is used unchanged.
		/// </summary>
		public XmlDocument Load(string name, bool isFull)
		{
			string file = isFull ? name : GetSaveGamePath(name);

			// A missing, empty or unparsable save all give null.
			if (!File.Exists(file))
			{
				return null;
			}
			byte[] buffer = ReadBytes(file);
			if (buffer.Length == 0)
			{
				return null;
			}

			XmlDocument xmlDoc = new XmlDocument();
			// No external entities or DTDs are loaded from a save file.
			xmlDoc.XmlResolver = null;

			try
			{
				xmlDoc.Load(new MemoryStream(buffer));
			}
			catch
			{
				return null;
			}

			return xmlDoc;
		}

		public Texture2D LoadScreenshot(string name)
		{
			if (!File.Exists(GetScreenshotPath(name)))
			{
				return null;
			}
			byte[] buffer = ReadBytes(GetScreenshotPath(name));
			if (buffer.Length == 0)
			{
				return null;
			}

			return PosGuiLayers.LoadThumbnailedScreenshot(buffer);
		}

		public void Save(string name, XmlDocument xmlDoc)
		{
			// Written in place on the root, so a document saved again keeps one name and date.
			PosXml.WriteParameter(xmlDoc.DocumentElement, "SaveGameName", name);
			// Ticks of local DateTime.Now, read back by Saves to date and sort the entries.
			PosXml.WriteParameter(xmlDoc.DocumentElement, "SaveGameDate", DateTime.Now.Ticks.ToString());

			WriteBytes(GetSaveGamePath(name), System.Text.Encoding.UTF8.GetBytes(xmlDoc.OuterXml));
		}

		public void SaveScreenshot(string name, Texture2D texture)
		{
			WriteBytes(GetScreenshotPath(name), PosGuiLayers.SaveThumbnailBytes(texture));
		}

		private byte[] ReadBytes(string path)
		{
			return File.ReadAllBytes(path);
		}

		private void WriteBytes(string path, byte[] buffer)
		{
			File.WriteAllBytes(path, buffer);
		}

		/// <summary>
		/// Fails only if the save itself is missing; the thumbnail is deleted only when present.
		/// </summary>
		public bool Delete(string name)
		{
			string key = GetSaveGamePath(name);
			string screenshotKey = GetScreenshotPath(name);

			if (File.Exists(key))
			{
				File.Delete(key);
			}
			else
			{
				Debug.LogError("Can't delete " + key + " because it doesn't exist.");
				return false;
			}

			if (File.Exists(screenshotKey))
			{
				File.Delete(screenshotKey);
			}

			return true;
		}

		private static string fileExtension = "sav";
		private static string imgExtension = "png";
		private static Comparison<SaveGameInfo> SaveGameComparison = new Comparison<SaveGameInfo>(SaveGameInfo.CompareSaveGameInfo);

		public List<SaveGameInfo> Saves
		{
			get
			{
				List<SaveGameInfo> saves = new List<SaveGameInfo>();
				foreach (string pathname in Directory.GetFiles(GetSavePath(), "*." + fileExtension))
				{
					// Unreadable saves are logged and skipped instead of ending the listing.
					XmlDocument saveDoc = Load(pathname, true);

					if (saveDoc == null)
					{
						Debug.LogError("Bad save, continuing...");
						continue;
					}

					IXmlSerializable customSaveData = null;
					// This deserializes each save into new default save elements and depends on
					// the interface manager already existing.
					if (PosGuiLayers.LoadCustomSaveDataInMenu)
					{
						customSaveData = Melnoro.LogicManager.LogicManager.InterfaceManager.CustomSaveElements.GetDefaultSaveElements();
						customSaveData.Deserialize(saveDoc.DocumentElement);
					}

					string name = PosXml.ReadParameter(saveDoc.DocumentElement, "SaveGameName", Path.GetFileNameWithoutExtension(pathname));
					// With no stored date, "0" gives tick 0, which is 0001-01-01.
					DateTime date = new DateTime(long.Parse(PosXml.ReadParameter(saveDoc.DocumentElement, "SaveGameDate", "0")));

					saves.Add(new SaveGameInfo(name, date, customSaveData));
				}

				saves.Sort(SaveGameComparison);
				return saves;
			}
		}
	}
}
