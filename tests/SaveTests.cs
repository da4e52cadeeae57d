// Save and load: the main menu's save, load and delete screens and Continue, the autosave nodes,
// the cloud store and the save XML, driven through the game's own start chain and player loop.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Script;
using Melnoro.Ui;
using Melnoro.Utilities;
using UnityEngine;
using Xunit;

namespace Melnoro.Script.Generated
{
	/// <summary>
	/// The test room's diagram, as the script compiler would give it: a saved note and item.
	/// </summary>
	public class Diagram_5a7e5a7e5a7e5a7e5a7e5a7e5a7e0001 : Context
	{
		/// <summary>
		/// AddSceneScript puts this value into the scene PosScript's VisualScriptUuid, which ties
		/// the room built by BuildRoom to this diagram.
		/// </summary>
		public const string Uuid = "5a7e5a7e5a7e5a7e5a7e5a7e5a7e0001";

		/// <summary>The diagram of the room now loaded.</summary>
		public static Context Current;

		/// <summary>
		/// Every new instance overwrites Current, so RoomDiagram always reads the diagram made most
		/// recently, whether by a New Game or by a load.
		/// </summary>
		public Diagram_5a7e5a7e5a7e5a7e5a7e5a7e5a7e0001()
		{
			// The note starts as "unread". The tests set other values and check that a load brings
			// back the value held at save time.
			Declare<string>("Room Note", "unread", true);
			DeclareItem("Badge");
			Current = this;
		}
	}
}

public class SaveTests : GameRun
{
	/// <summary>
	/// The one name serves as the scene to register and load, the level name checked after loads,
	/// the CurrentScene value a load restores, and the save name the menu suggests. SaveFromMenu
	/// erases that suggestion with Room.Length backspaces, so 8 for "SaveRoom".
	/// </summary>
	const string Room = "SaveRoom";

	/// <summary>A scene as the game builds one: its PosScript (woken by the interface manager), a character, and a camera that loads the room's light group.</summary>
	static void BuildRoom()
	{
		// The first test finds a "Lamp" with an enabled Light after a load. Per the summary, the
		// camera's DynamicLoadProperties brings in that light group.
		new GameObject("Lights");
		var camera = new GameObject("RoomCamera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<DynamicLoadProperties>();
		AddSceneScript(Room, Melnoro.Script.Generated.Diagram_5a7e5a7e5a7e5a7e5a7e5a7e5a7e0001.Uuid);
		// SetState finds this object by name, moves it and stores its position as teleport data.
		new GameObject("Erica");
	}

	static Context RoomDiagram => Melnoro.Script.Generated.Diagram_5a7e5a7e5a7e5a7e5a7e5a7e5a7e0001.Current;

	/// <summary>
	/// The cast throws InvalidCastException if the interface manager's custom save elements are of
	/// any other type.
	/// </summary>
	static MelsaRixSaveElementsObject SaveElements => ((MelsaRixSaveElements)LogicManager.InterfaceManager.CustomSaveElements).SaveElements;

	/// <summary>The start chain to the start menu, whose New Game leads to the test room.</summary>
	static void StartMenu()
	{
		// The registered first scene runs the game's start chain. Thirty frames let it reach the
		// start menu before SetStartLevel points New Game at the test room.
		FirstScene.Register();
		Engine.RegisterScene(Room, BuildRoom);
		Engine.LoadFirstScene(FirstScene.Name);
		Frames(30);
		LogicManager.InterfaceManager.MainMenu.SetStartLevel(Room);
	}

	static void NewGame()
	{
		StartMenu();
		Click("New Game");
		// A hundred frames let the level load finish before the loaded level name is checked.
		Frames(100);
		Assert.Equal(Room, PosUnityHelper.GetLoadedLevelName());
	}

	/// <summary>Escape, Save Game, Save, then the name typed over the suggested one and Return.</summary>
	static void SaveFromMenu(string label)
	{
		// Click(Room) picks the name field, which shows the suggested room name. The typed text
		// erases it character by character, enters the label, and "\n" stands for Return.
		Press(KeyCode.Escape);
		Click("Save Game");
		Click("Save");
		Click(Room);
		EngineInput.Type(new string('\b', Room.Length) + label + "\n");
		Frames(15);
	}

	static void LoadFromMenu(string label)
	{
		Press(KeyCode.Escape);
		Click("Load Game");
		Click(label);
		Click("Load");
		Frames(60);
	}

	/// <summary>
	/// SaveTeleportData records Erica's position just after it is set, in slot 1. A later
	/// LoadTeleportData with the same slot shows whether a load restored it.
	/// </summary>
	static void SetState(string flirt, string note, string hintGiver, Vector3 erica, int bag)
	{
		PosScript.SetGlobalString("FlirtLevelString", flirt);
		RoomDiagram.Set("Room Note", note);
		SaveElements.hintGiver = hintGiver;
		GameObject.Find("Erica").transform.position = erica;
		PosScript.SaveTeleportData("Erica", 1);
		PosScript.SwitchInventoryBag(bag);
	}

	[Fact]
	public void ASaveMadeFromTheMenuIsListedAndLoadingItBringsTheSavedStateBack()
	{
		// The trigger is set before New Game, and the next assert proves New Game cleared it.
		PosScript.Trigger("node-of-an-earlier-game");
		NewGame();
		Assert.False(PosScript.IsTriggered("node-of-an-earlier-game"));
		SetState("Gabe", "read", "Mom", new Vector3(1, 2, 3), 2);
		PosScript.AddHintPage("hint-door", 3, 1, 1, false);
		PosScript.Trigger("node-door");
		RoomDiagram.Get<InventoryItem>("Badge").SetStatus(InventoryItemStatus.Own);
		// An empty string in the list checks that save XML keeps empty entries.
		SaveElements.dossierPagesRead.Add("");
		// "Hallway" is never a scene here. After the load CurrentScene equals Room, so the load
		// sets it from the loaded scene.
		PosScript.SetGlobalString("CurrentScene", "Hallway");

		// The menu stores the scene's thumbnail (Interfaces/MainMenu/Thumbnails/SaveRoom) with the save.
		SaveFromMenu("First");

		// Every field now differs from the saved state, so each assert after the load can only
		// pass on the saved value.
		SetState("Sully", "forgotten", "Dad", new Vector3(9, 9, 9), 3);
		PosScript.ClearHintBook(0);
		PosScript.Trigger("node-later");
		RoomDiagram.Get<InventoryItem>("Badge").SetStatus(InventoryItemStatus.EverOwned);

		Press(KeyCode.Escape);
		Click("Load Game");
		// The first save made from the menu is listed with the number 001. A later test shows its
		// stored name as "001_First".
		Assert.NotNull(TextScreen.Find("#001"));
		Click("First");
		// The selected save shows its 4x2 thumbnail beside the list.
		Assert.Contains(TextScreen.Items, i => i.Kind == "Texture" && i.Rect.width > 100 && i.Rect.width == 2 * i.Rect.height);
		Click("Load");
		Frames(60);

		Assert.Equal(Room, PosUnityHelper.GetLoadedLevelName());
		Assert.False(SaveGame.IsLoading);
		Assert.Equal("Gabe", PosScript.GetGlobalString("FlirtLevelString", null));
		Assert.Equal(Room, PosScript.GetGlobalString("CurrentScene", null));
		Assert.True(GameObject.Find("Lamp").GetComponent<Light>().enabled);
		Assert.Equal("read", RoomDiagram.Get<string>("Room Note"));
		Assert.Equal("Mom", SaveElements.hintGiver);
		Assert.Equal(new List<string> { "" }, SaveElements.dossierPagesRead);
		Assert.Equal(2, PosScript.GetCurrentInventoryBag());
		Assert.Equal(InventoryItemStatus.Own, RoomDiagram.Get<InventoryItem>("Badge").Status);
		Assert.Equal(1, PosScript.GetHintPage("hint-door").GetTotalRevealedAnswers());
		Assert.True(PosScript.IsTriggered("node-door"));
		Assert.False(PosScript.IsTriggered("node-later"));
		PosScript.LoadTeleportData("Erica", 1);
		Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("Erica").transform.position);
		PosScript.SwitchInventoryBag(1);
	}

	[Fact]
	public void ContinueOnTheStartMenuLoadsTheNewestAutosave()
	{
		NewGame();
		SetState("Gabe", "first", "Mom", Vector3.zero, 1);
		// Two autosaves go to the same slot, then a third state is left unsaved. Continue must
		// bring back "Sully", the newest save, not "Mime".
		new PosScriptMainMenu_AutoSave().In(0);
		SetState("Sully", "second", "Mom", Vector3.zero, 1);
		new PosScriptMainMenu_AutoSave().In(0);
		SetState("Mime", "third", "Mom", Vector3.zero, 1);

		// The program starts again on the same data folder.
		NewStart();
		StartMenu();
		Click("Continue");
		Frames(60);

		Assert.Equal(Room, PosUnityHelper.GetLoadedLevelName());
		Assert.Equal("Sully", PosScript.GetGlobalString("FlirtLevelString", null));
		Assert.Equal("second", RoomDiagram.Get<string>("Room Note"));
	}

	[Fact]
	public void TheAutosaveNodesSaveAndLoadByNameAndSavingCanBeSwitchedOff()
	{
		NewGame();
		SetState("Gabe", "autosaved", "Mom", Vector3.zero, 1);
		// Slot index 1 is stored as "AutoSave2", as the sorted names below show.
		new PosScriptMainMenu_AutoSave().In(1);
		new PosScriptMainMenu_AutoSave_Named().In("Bridge");
		SetState("Sully", "changed", "Dad", Vector3.zero, 1);

		// There is no third autosave: nothing happens.
		new PosScriptMainMenu_AutoLoad().In(2);
		Frames(60);
		Assert.Equal("changed", RoomDiagram.Get<string>("Room Note"));

		new PosScriptMainMenu_AutoLoad().In(1);
		Frames(60);
		Assert.Equal("Gabe", PosScript.GetGlobalString("FlirtLevelString", null));
		Assert.Equal("autosaved", RoomDiagram.Get<string>("Room Note"));
		Assert.Equal(new[] { "AutoSave2", "AutoSave_Bridge" }, SaveGame.SaveGames.Select(s => s.name).OrderBy(n => n, System.StringComparer.Ordinal));

		// With saving off, F5 opens no save screen, and the Save Game screen reached through the
		// menu has no Delete button.
		new PosScriptMainMenu_SetSaveEnabled().In(false);
		Press(KeyCode.F5);
		Assert.Null(TextScreen.Find("Save Game"));
		Press(KeyCode.Escape);
		Click("Save Game");
		Assert.Null(TextScreen.Find("Delete"));

		new PosScriptMainMenu_SetSaveEnabled().In(true);
		Click("Return to Game");
		Press(KeyCode.F5);
		Assert.NotNull(TextScreen.Find("Delete"));
		// Autosaves are kept out of the menu's list.
		Assert.Null(TextScreen.Find("Bridge"));
	}

	[Fact]
	public void TheMenuOverwritesAndDeletesSavesAndRefusesAnEmptyName()
	{
		NewGame();
		SetState("Gabe", "first", "Mom", Vector3.zero, 1);
		SaveFromMenu("First");
		SetState("Sully", "overwritten", "Mom", Vector3.zero, 1);

		Press(KeyCode.Escape);
		Click("Save Game");
		Click("First");
		Click("Save");
		// Yes confirms the overwrite. Clicking the name field and pressing Return keeps the name,
		// so the save keeps its number and stays the only one.
		Click("Yes");
		Click("First");
		EngineInput.Type("\n");
		Frames(15);
		Assert.Equal(new[] { "001_First" }, SaveGame.SaveGames.Select(s => s.name));
		LoadFromMenu("First");
		Assert.Equal("overwritten", RoomDiagram.Get<string>("Room Note"));

		Press(KeyCode.Escape);
		Click("Load Game");
		Click("First");
		Click("Delete");
		Click("Yes");
		Assert.Empty(SaveGame.SaveGames);
		Assert.Null(TextScreen.Find("First"));

		// The name typed away: neither Return nor the prompt's Save Game saves.
		Click("ExitButton");
		Click("Save Game");
		Click("Save");
		Click(Room);
		// The backspaces remove the whole suggested name and leave it empty. Return must then not
		// save, and neither must the Save Game click that follows.
		EngineInput.Type(new string('\b', Room.Length) + "\n");
		Frames(15);
		Click("Save Game");
		Frames(15);
		Assert.Empty(SaveGame.SaveGames);
		// SaveGame.Save returns null for an empty name instead of a save name.
		Assert.Null(SaveGame.Save(""));
	}

	[Fact]
	public void TheCloudStoreKeepsSavesInSteamRemoteStorageApartFromTheLocalFiles()
	{
		NewGame();
		SaveGame.SetSaveGameType(new PosSaveGameSteam());
		SetState("Gabe", "in the cloud", "Mom", Vector3.zero, 1);
		Assert.Equal("Cloud", SaveGame.Save("Cloud"));
		// The folder under SteamRemoteStorage is the data folder's own name, lowercased.
		string folder = new DirectoryInfo(Application.persistentDataPath).Name.ToLower();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SteamRemoteStorage", folder, "cloud.sav")));

		// One document stored twice under two names: each save keeps its own name.
		XmlDocument doc = new XmlDocument();
		doc.AppendChild(doc.CreateElement("SaveGame"));
		// A second store instance writes to the same place, so SaveGames through the active store
		// lists all three names.
		ISaveGames cloud = new PosSaveGameSteam();
		cloud.Save("Again1", doc);
		cloud.Save("Again2", doc);
		Assert.Equal(new[] { "Again1", "Again2", "Cloud" }, SaveGame.SaveGames.Select(s => s.name).OrderBy(n => n, System.StringComparer.Ordinal));

		// The file store lists nothing, because the cloud saves live only under
		// SteamRemoteStorage.
		SaveGame.SetSaveGameType(new PosSaveGameFile());
		Assert.Empty(SaveGame.SaveGames);

		SaveGame.SetSaveGameType(new PosSaveGameSteam());
		SetState("Sully", "local", "Mom", Vector3.zero, 1);
		// The load goes through the active cloud store and replaces the "local" state set just
		// before.
		LogicManager.InterfaceManager.MainMenu.Load("Cloud");
		Frames(60);
		Assert.Equal("in the cloud", RoomDiagram.Get<string>("Room Note"));
	}

	[Fact]
	public void SaveXmlKeepsEmptyStringsAndListsInsideDictionaries()
	{
		var values = new Dictionary<string, object>
		{
			{ "note", "" },
			{ "names", new List<string> { "a", "" } },
			{ "nested", new List<object> { new List<string> { "b" } } },
		};
		XmlDocument doc = new XmlDocument();
		doc.AppendChild(doc.CreateElement("root"));
		PosXml.WriteObject(doc.DocumentElement, "values", values);
		// Reparsing the document's text makes the read see only what was serialized, not the nodes
		// still held in memory.
		doc.LoadXml(doc.OuterXml);

		var read = (Dictionary<string, object>)PosXml.ReadObject(doc.DocumentElement, "values", new Dictionary<string, object>());

		Assert.Equal("", read["note"]);
		// Lists come back as enumerables of object. Both the empty string and the nested list must
		// survive the round trip.
		Assert.Equal(new object[] { "a", "" }, (IEnumerable<object>)read["names"]);
		Assert.Equal(new object[] { "b" }, (IEnumerable<object>)((IList<object>)read["nested"])[0]);
	}
}
