// Test helper: every test starts a fresh engine with its own data folder and runs the player loop.
using System;
using System.IO;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Script;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameRun : IDisposable
{
	readonly string DataFolder = Path.Combine(Path.GetTempPath(), "melnoro-tests-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// Resources come from the repo's Resources/ and then the tests' own tests/Data/Resources.
	/// </summary>
	static GameRun()
	{
		var root = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(root.FullName, "Game.csproj"))) root = root.Parent;
		Environment.SetEnvironmentVariable("GAME_RESOURCES_PATH", Path.Combine(root.FullName, "Resources")
			+ Path.PathSeparator + Path.Combine(root.FullName, "tests", "Data", "Resources"));
	}

	protected GameRun()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataFolder);
		NewStart();
	}

	/// <summary>
	/// A fresh engine, as at a new start of the program. The game makes its interface manager
	/// once per run (GameSetup) and keeps it across scenes; the fresh engine destroyed the one an
	/// earlier start made, so it is made again. The GUI counters and switches a cut-off cutscene
	/// or screen left behind start clear, as in a new program, and so do the script's global variables
	/// and the save store; the translator reads its language from the prefs again.
	/// </summary>
	protected static void NewStart()
	{
		Engine.Reset();
		Globals.Use(null);
		PosTranslator.Refresh();
		SaveGame.SetSaveGameType(new Melnoro.Ui.PosSaveGameFile());
		SaveGame.IsNewGame = false;
		PosGuiLayers.ResetBusySequenceCounter();
		PosGuiLayers.ResetGUIOffCounter();
		PosGuiLayers.ResetPauseTimers();
		PosGuiLayers.NoWalking = false;
		PosGuiLayers.HideOverlayGUI = false;
		PosGuiLayers.SpecialSelectionMode = false;
		PosGuiLayers.NoTeleporting = false;
		PosGuiLayers.IsSavingDisabled = false;
		if (LogicManager.InterfaceManager != null && !(LogicManager.InterfaceManager as MonoBehaviour))
		{
			LogicManager.InterfaceManager = Melnoro.Ui.Rue.InterfaceManager.Create();
		}
		if (PosGuiLayers.SkippingGameEvent) PosGuiLayers.SkippingGameEvent = false;
	}

	/// <summary>Sets the script runtime's global variables; null gives the game's own, made on first use.</summary>
	protected class Globals : PosScript
	{
		public static void Use(Context globals) { globalContext = globals; }
	}

	/// <summary>An action (a subroutine, or what a screen calls when it closes) that counts its calls.</summary>
	protected class CountingAction : IAction
	{
		public int Calls;
		public string Name => null;
		public string ScriptName => null;
		public void Trigger() { Calls++; }
	}

	/// <summary>
	/// The inventory pane draws each held item with its cursor's icon (named item + "Icon"); the
	/// items get theirs here, as the game's cursor list gives them, small enough for the pane that
	/// the placeholder art makes.
	/// </summary>
	protected static void AddItemCursors(params string[] items)
	{
		foreach (string item in items)
		{
			Texture2D icon = new Texture2D(10, 10) { name = item + "Icon" };
			((PosUiCursorManager)LogicManager.InterfaceManager.CursorManager).AddCursor(new Melnoro.Ui.Cursor("Inventory" + item, null, icon, icon, icon, Vector2.zero));
		}
	}

	/// <summary>The scene's PosScript with that diagram, its fields set before it wakes, as a level load does.</summary>
	protected static void AddSceneScript(string scene, string uuid)
	{
		var go = new GameObject("PosScript");
		go.SetActive(false);
		PosScript script = go.AddComponent<PosScript>();
		script.VisualScriptName = scene;
		script.VisualScriptUuid = uuid;
		go.SetActive(true);
	}

	protected static void Frames(int count) { Engine.Frames(count); }

	/// <summary>Clicks the control drawn with that text, then runs two frames.</summary>
	protected static void Click(string text)
	{
		TextScreen.Item item = TextScreen.Find(text);
		Assert.True(item != null, text + " is not drawn:\n" + TextScreen.Dump());
		EngineInput.Click(item.Center.x, item.Center.y);
		Frames(2);
	}

	protected static void Press(KeyCode key)
	{
		EngineInput.Key(key);
		Frames(2);
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
	}
}
