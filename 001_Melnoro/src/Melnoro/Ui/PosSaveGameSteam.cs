/*
 * Keeps save games and screenshots as files in Steam Remote Storage, each under a lowercased key
 * made of the persistent data folder's last name, a slash, the save name and a .sav or .png
 * extension. Writing a save first records its name and a tick timestamp on the XML root, then
 * stores the UTF-8 text; reading fetches the bytes and parses them, returning null on any missing,
 * empty or malformed file. The Saves list scans all remote files, keeps matching .sav keys, reads
 * each by full key and sorts the resulting SaveGameInfo entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using System.IO;
using Steamworks;
using Melnoro;
using Melnoro.Utilities;

namespace Melnoro.Ui
{
	public class PosSaveGameSteam : ISaveGames
	{
		public PosSaveGameSteam()
		{
		}
		
		/// <summary>
		/// Takes just the last folder name of the persistent data path in lowercase; this value
		/// both prefixes keys and filters the Saves scan.
		/// </summary>
		protected virtual string GetSavePath()
		{
			DirectoryInfo savePath = new DirectoryInfo(Application.persistentDataPath);
			return savePath.Name.ToLower();
		}
		
		/// <summary>
		/// Lowercasing covers the save name too: with folder "game", a name "Auto" maps to
		/// "game/auto.sav", the same key as "auto".
		/// </summary>
		protected virtual string GetSaveGamePath(string filename)
		{
			return (GetSavePath() + "/" + filename + "." + fileExtension).ToLower();
		}
		
		protected virtual string GetScreenshotPath(string filename)
		{
			return (GetSavePath() + "/" + filename + "." + imgExtension).ToLower();
		}

		public XmlDocument Load(string name)
		{
			return Load(name, false);
		}
		
		/// <summary>
		/// isFull marks the name as a complete remote key, which is how Saves passes enumerated
		/// names; otherwise the key comes from GetSaveGamePath. A null result covers a missing
		/// file, an empty one and one that fails to parse.
		/// </summary>
		public XmlDocument Load(string name, bool isFull)
		{
			string file = GetSaveGamePath(name);
			if (isFull)
			{
				file = name;
			}

			if (!SteamRemoteStorage.FileExists(file))
			{
				return null;
			}
			byte[] buffer = ReadBytes(file);
			if (buffer.Length == 0)
			{
				return null;
			}

			XmlDocument xmlDoc = new XmlDocument();
			// No resolver means external entities and DTDs named in the save are not loaded.
			xmlDoc.XmlResolver = null;

			try
			{
				MemoryStream stream = new MemoryStream(buffer);
				stream.Seek(0, SeekOrigin.Begin);
				xmlDoc.Load(stream);
			}
			catch
			{
				return null;
			}

			return xmlDoc;
		}

		public Texture2D LoadScreenshot(string name)
		{
			if (!SteamRemoteStorage.FileExists(GetScreenshotPath(name)))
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

		/// <summary>
		/// The caller's document is changed in place: its root gains or updates the name and date
		/// before serializing.
		/// </summary>
		public void Save(string name, XmlDocument xmlDoc)
		{
			// Written in place on the root, so a document saved again keeps one name and date.
			PosXml.WriteParameter(xmlDoc.DocumentElement, "SaveGameName", name);
			PosXml.WriteParameter(xmlDoc.DocumentElement, "SaveGameDate", DateTime.Now.Ticks.ToString());

			string path = GetSaveGamePath(name);

			WriteBytes(path, System.Text.Encoding.UTF8.GetBytes(xmlDoc.OuterXml));
		}

		public void SaveScreenshot(string name, float multiplier)
		{
			WriteBytes(GetScreenshotPath(name), PosGuiLayers.TakeThumbnailedScreenshotBytes(multiplier));
		}

		public void SaveScreenshot(string name, Texture2D texture)
		{
			WriteBytes(GetScreenshotPath(name), PosGuiLayers.SaveThumbnailBytes(texture));
		}

		/// <summary>
		/// Reads exactly GetFileSize bytes into a new array; for a zero-size file the empty array
		/// makes both loaders return null.
		/// </summary>
		private byte[] ReadBytes(string fullname)
		{
			int FileSize = SteamRemoteStorage.GetFileSize(fullname);
			byte[] buffer = new byte[FileSize];
			
			SteamRemoteStorage.FileRead(fullname, buffer, FileSize);

			return buffer;
		}

		private void WriteBytes(string path, byte[] buffer)
		{
			SteamRemoteStorage.FileWrite(path, buffer, buffer.Length);
		}
		
		/// <summary>
		/// The save file must exist or nothing is deleted and false is returned; the screenshot is
		/// removed only if present and is never required.
		/// </summary>
		public bool Delete(string name)
		{
			string key = GetSaveGamePath(name);
			string screenshotKey = GetScreenshotPath(name);
			
			if (SteamRemoteStorage.FileExists(key))
			{
				SteamRemoteStorage.FileDelete(key);
			}
			else
			{
				Debug.LogError("Can't delete " + key + " because it doesn't exist.");
				return false;
			}
			
			if (SteamRemoteStorage.FileExists(screenshotKey))
			{
				SteamRemoteStorage.FileDelete(screenshotKey);
			}
			
			return true;
		}
		
		private static string fileExtension = "sav";
		private static string imgExtension = "png";
		/// <summary>
		/// One shared delegate decides the order of the Saves list via
		/// SaveGameInfo.CompareSaveGameInfo.
		/// </summary>
		private static Comparison<SaveGameInfo> SaveGameComparison = new Comparison<SaveGameInfo>(SaveGameInfo.CompareSaveGameInfo);
		
		public List<SaveGameInfo> Saves
		{
			get
			{
				List<SaveGameInfo> saves = new List<SaveGameInfo>();
				int fileCount = SteamRemoteStorage.GetFileCount();
				
				for(int i=0; i<fileCount; i++)
				{
					int filesize;
					string pathname = SteamRemoteStorage.GetFileNameAndSize(i, out filesize);
					// Hard-coded suffix that has to agree with fileExtension for saves written by
					// Save to be listed.
					if (!pathname.EndsWith(".sav"))
					{
						continue;
					}
					if (!pathname.Contains(GetSavePath()))
					{
						continue;
					}
					
					XmlDocument saveDoc = Load(pathname, true);
					
					if (saveDoc == null)
					{
						Debug.LogError("Bad save, continuing...");
						continue;
					}
					
					IXmlSerializable customSaveData = null;
					// With the flag on, default custom save elements from the interface manager
					// are deserialized from each save's root and attached to its entry.
					if (PosGuiLayers.LoadCustomSaveDataInMenu)
					{
						customSaveData = Melnoro.LogicManager.LogicManager.InterfaceManager.CustomSaveElements.GetDefaultSaveElements();
						customSaveData.Deserialize(saveDoc.DocumentElement);
					}
					
					// This assumes that Path.GetFileNameWithoutExtension() will produce the save game save name
					string name = PosXml.ReadParameter(saveDoc.DocumentElement, "SaveGameName", Path.GetFileNameWithoutExtension(pathname.Replace(GetSavePath() + "/", string.Empty)));
					DateTime date = new DateTime(long.Parse(PosXml.ReadParameter(saveDoc.DocumentElement, "SaveGameDate", "0")));
					
					saves.Add(new SaveGameInfo(name, date, customSaveData));
				}
				
				saves.Sort(SaveGameComparison);
				return saves;
			}
		}
	}
}
