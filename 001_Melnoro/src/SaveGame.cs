using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Melnoro.Ui;
using Melnoro.Utilities;

/// <summary>
/// Saves and loads games through the current ISaveGames store (local files unless
/// SetSaveGameType picks another). A save is one XML document: the scene name and the script
/// data in child elements, and the custom save elements directly on the root.
/// </summary>
public static class SaveGame
{
	private const string RootElementName = "SaveGame";
	private const string SceneElementName = "SceneName";
	private const string ScriptDataElementName = "ScriptData";
	private const string AutoSaveName = "AutoSave";

	private static ISaveGames saveGames = new PosSaveGameFile();

	// The document read by Load, kept until LoadData applies it in the loaded scene.
	private static XmlDocument loadedSave;

	/// <summary>
	/// True from a successful Load until LoadData has handed the data to the loaded scene. While
	/// it is set, a waking PosScript leaves its setup to the load.
	/// </summary>
	public static bool IsLoading { get; private set; }

	/// <summary>
	/// Set to start a new game: the next PosScript to wake resets every store, then clears it.
	/// </summary>
	public static bool IsNewGame { get; set; }

	/// <summary>
	/// Picks the store for saves and thumbnails.
	/// </summary>
	public static void SetSaveGameType(ISaveGames type)
	{
		saveGames = type;
	}

	/// <summary>
	/// Saves the current scene's state under the name. Returns the name to store the thumbnail
	/// under, or null when nothing was saved.
	/// </summary>
	public static string Save(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			Debug.LogError("Can't save a game without a name.");
			return null;
		}
		// The scripts' state is not the saved one until LoadData has applied it.
		if (IsLoading)
		{
			Debug.LogError("Can't save " + name + " while a save game is loading.");
			return null;
		}
		PosScript script = PosScript.CurrentSceneScript;
		if (script == null)
		{
			Debug.LogError("Can't save " + name + ": there is no PosScript in the scene.");
			return null;
		}

		XmlDocument xmlDoc = new XmlDocument();
		XmlElement root = xmlDoc.CreateElement(RootElementName);
		xmlDoc.AppendChild(root);

		PosXml.WriteParameter(root, SceneElementName, PosUnityHelper.GetLoadedLevelName());
		PosXml.WriteObject(root, ScriptDataElementName, script.SaveScriptData());

		// The stores read the custom elements back from the root itself (see Saves).
		Melnoro.LogicManager.LogicManager.InterfaceManager.CustomSaveElements.GetSaveElements().Serialize(root);

		saveGames.Save(name, xmlDoc);

		Debug.Log("Saved game " + name);
		return name;
	}

	/// <summary>
	/// Reads the save and starts loading its scene. The data is applied by LoadData once the
	/// level has loaded. False when the save is missing or unreadable.
	/// </summary>
	public static bool Load(string name)
	{
		XmlDocument xmlDoc = saveGames.Load(name);
		if (xmlDoc == null)
		{
			Debug.LogError("Can't load save game " + name + ".");
			return false;
		}

		string sceneName = PosXml.ReadParameter(xmlDoc.DocumentElement, SceneElementName);

		loadedSave = xmlDoc;
		IsLoading = true;
		// A loaded game replaces a new game that was asked for.
		IsNewGame = false;
		Debug.Log("Loading save game " + name + " in " + sceneName);
		PosUI.LoadLevel(sceneName, true);
		return true;
	}

	/// <summary>
	/// Called after the level load started by Load: hands the script data to the scene's
	/// PosScript, then restores the custom save elements, and ends IsLoading.
	/// </summary>
	public static void LoadData()
	{
		XmlElement root = loadedSave.DocumentElement;
		loadedSave = null;

		PosScript.CurrentSceneScript.LoadScriptData((PosScript.ScriptData)PosXml.ReadObject(root, ScriptDataElementName, null));

		// Elements missing from the save keep their defaults.
		ICustomSaveElements customSaveElements = Melnoro.LogicManager.LogicManager.InterfaceManager.CustomSaveElements;
		IXmlSerializable elements = customSaveElements.GetDefaultSaveElements();
		elements.Deserialize(root);
		customSaveElements.SetSaveElements(elements);

		IsLoading = false;
	}

	/// <summary>
	/// The name of autosave n (1 is "AutoSave", n from 2 on is "AutoSave" + n, as the AutoSave
	/// node writes them), or null when that save does not exist.
	/// </summary>
	public static string GetAutoSaveName(int n)
	{
		string name = AutoSaveName;
		if (n > 1)
		{
			name += n;
		}
		return saveGames.Load(name) != null ? name : null;
	}

	public static void SaveScreenshot(string name, Texture2D texture)
	{
		saveGames.SaveScreenshot(name, texture);
	}

	/// <summary>
	/// The save's thumbnail, or null.
	/// </summary>
	public static Texture2D ScreenshotFor(string name)
	{
		return saveGames.LoadScreenshot(name);
	}

	/// <summary>
	/// Every save in the current store, oldest first.
	/// </summary>
	public static List<SaveGameInfo> SaveGames
	{
		get
		{
			return saveGames.Saves;
		}
	}

	public static bool Delete(string name)
	{
		return saveGames.Delete(name);
	}

	/// <summary>
	/// The loaded scene's name without characters a file name can't hold.
	/// </summary>
	public static string GetFilesafeSceneName()
	{
		return PosGuiLayers.RemoveInvalidFilenameCharacters(PosUnityHelper.GetLoadedLevelName());
	}
}
