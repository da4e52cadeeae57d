/*
 * Runs generated script diagrams and single script nodes inside loaded scenes, then checks the
 * effects on the log, saved scene values, inventory, hint books, screen and scene objects. Each
 * diagram class derives from Context and, in Wire, hangs its nodes off the Loaded event. Visit
 * registers a scene builder that adds the test's objects and a PosScript for one diagram uuid,
 * loads the scene and steps three frames so that Loaded has run. Diagrams mark the paths they take
 * with DebugLogInt values, which the tests pick out with NewLog; NewLog only sees lines written
 * since the test instance was made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Script;
using Melnoro.Script.Generated;
using Melnoro.Ui.Rue;
using UnityEngine;
using Xunit;

namespace Melnoro.Script.Generated
{
	/// <summary>A scene with nothing in its diagram.</summary>
	public class Diagram_5c000000000000000000000000000000 : Context
	{
	}

	/// <summary>
	/// Job 1: on its first visit the room draws a target once (a once-only link) into a kept
	/// variable; Require Inputs lets its output through on the second input only.
	/// </summary>
	public class Diagram_5c0000000000000000000000000000b1 : Context
	{
		public Diagram_5c0000000000000000000000000000b1()
		{
			// Target is declared with its third argument true and Needed with false; the test
			// reads Target back from the saved scene values after a revisit.
			Declare<string>("Target", null, true);
			Declare<int>("Needed", 2, false);
		}

		protected override void Wire()
		{
			var loaded = Node<PosScriptEvent_Loaded>();
			var launcher = Node<EvdaZoMeta_CognitionMethodLauncherOutputString>();
			var require = Node<PosScriptMeta_RequireInputs>();
			var log = Node<PosScript_DebugLogInt>();

			Action requireIn = () =>
			{
				// Each call gives Require Inputs one input with Needed, which is 2; 5101 is logged
				// only when its Out is set.
				require.In(Get<int>("Needed"));
				if (require.Out)
				{
					log.Log(5101);
				}
			};
			// This first Loaded link gives Require Inputs an input on every visit.
			loaded.Out += Link(requireIn);
			loaded.Out += Link(() =>
			{
				// The once-only flag lets the rest run on the first visit alone; on a revisit
				// Require Inputs gets one input, so 5101 is logged once in all and Target keeps
				// its first drawn value.
				if (PosScript.IsTriggered("5c-b1-once"))
				{
					return;
				}
				PosScript.Trigger("5c-b1-once");
				string output;
				// The launcher draws with TargetRandom and 2, passing in the current Target; the
				// test expects the stored result to be "1".
				launcher.In("TargetRandom", "2", Get<string>("Target"), null, null, out output);
				Set("Target", output);
				if (launcher.Out)
				{
					requireIn();
				}
			});
		}
	}

	/// <summary>Job 2: two items, actions for the key, a combination into the grapple.</summary>
	public class Diagram_5c0000000000000000000000000000a1 : Context
	{
		protected override void Wire()
		{
			var loaded = Node<PosScriptEvent_Loaded>();
			var addKey = Node<PosScriptInv_AddItem>();
			var addRope = Node<PosScriptInv_AddItem>();
			var actions = Node<PosScriptInv_SetItemActions>();
			var combine = Node<PosScriptInv_SetCombineAction>();
			var logLook = Node<PosScript_DebugLogInt>();
			var logHand = Node<PosScript_DebugLogInt>();
			var logCombine = Node<PosScript_DebugLogInt>();

			// Key and Rope come from the global items that ScriptTestGlobals declares; adding both
			// makes them the owned items in that order.
			loaded.Out += Link(() => addKey.In(Get<InventoryItem>("Key")));
			loaded.Out += Link(() => addRope.In(Get<InventoryItem>("Rope")));
			loaded.Out += Link(() => actions.In(Get<InventoryItem>("Key")));
			// Key with Rope yields Grapple; Combine logs 5203 when the pane combines the two, and
			// Look and Hand on the key log 5201 and 5202.
			loaded.Out += Link(() => combine.In(Get<InventoryItem>("Key"), Get<InventoryItem>("Rope"), Get<InventoryItem>("Grapple"), false));
			actions.Look += Link(() => logLook.Log(5201));
			actions.Hand += Link(() => logHand.Log(5202));
			combine.Combine += Link(() => logCombine.Log(5203));
		}
	}

	/// <summary>Job 3: a subroutine added and called, a random one, and an unknown one.</summary>
	public class Diagram_5c0000000000000000000000000000c1 : Context
	{
		protected override void Wire()
		{
			var loaded = Node<PosScriptEvent_Loaded>();
			var addGreet = Node<PosScriptSubroutine_Add>();
			var addWave = Node<PosScriptSubroutine_Add>();
			var callGreet = Node<PosScriptSubroutine_Call>();
			var callWave = Node<PosScriptSubroutine_CallRandom>();
			var callNobody = Node<PosScriptSubroutine_Call>();
			var log = Node<PosScript_DebugLogInt>();

			// Greet and Wave_0 are registered before the calls that use them; Nobody is never
			// registered, yet its After still fires and gives 5305, the last of the five values
			// the test expects in order.
			loaded.Out += Link(() => addGreet.In("Greet"));
			loaded.Out += Link(() => addWave.In("Wave_0"));
			loaded.Out += Link(() => callGreet.In("Greet"));
			// CallRandom gets the prefix Wave and a count of 1; the test expects the registered
			// Wave_0 to run and log 5303 before the call's own 5304.
			loaded.Out += Link(() => callWave.In("Wave", 1));
			loaded.Out += Link(() => callNobody.In("Nobody"));
			addGreet.Triggered += Link(() => log.Log(5301));
			callGreet.After += Link(() => log.Log(5302));
			addWave.Triggered += Link(() => log.Log(5303));
			callWave.After += Link(() => log.Log(5304));
			callNobody.After += Link(() => log.Log(5305));
		}
	}

	/// <summary>Plays the scene's "Timeline" sequence.</summary>
	public class Diagram_5c0000000000000000000000000000d1 : Context
	{
		protected override void Wire()
		{
			var loaded = Node<PosScriptEvent_Loaded>();
			var play = Node<PosScriptSeq_Play>();
			// The sequence is looked up by object name when Loaded fires, so the Visit callback
			// must already have built Timeline.
			loaded.Out += Link(() => play.In(GameObject.Find("Timeline").GetComponent<global::Sequence>()));
		}
	}

	/// <summary>Job 5, meta nodes: a link to Quantum Proxy (L) "Q" is routed to (R) "Q".</summary>
	public class Diagram_5c0000000000000000000000000000e1 : Context
	{
		protected override void Wire()
		{
			var loaded = Node<PosScriptEvent_Loaded>();
			var rightQ = Node<PosScriptMeta_QuantumProxyRight>();
			var rightUnlinked = Node<PosScriptMeta_QuantumProxyRight>();
			var proxy = Node<PosScriptMeta_Proxy>();
			var loadCheck = Node<PosScriptEvent_LoadCheck>();
			var tutorials = Node<PosScriptMeta_TutorialCheck>();
			var teleport = Node<PosScriptMeta_SetTeleport>();
			var overlay = Node<PosScriptMeta_ShowOverlayGUI>();
			var log = Node<PosScript_DebugLogInt>();
			var logBool = Node<PosScript_DebugLogBool>();
			var logFloat = Node<PosScript_DebugLogFloat>();

			// Entering the right quantum proxy with Q reaches the proxy node, whose Out logs 5401;
			// the one entered with Nowhere leads to nothing.
			loaded.Out += Link(() => rightQ.In("Q"));
			rightQ.Out += Link(() =>
			{
				proxy.In();
				if (proxy.Out)
				{
					log.Log(5401);
				}
			});
			loaded.Out += Link(() => rightUnlinked.In("Nowhere"));
			loaded.Out += Link(() => log.Log(5402));
			// The test sets LoadedFromSave before the visit, yet a freshly loaded scene takes the
			// False branch and logs 5410.
			loaded.Out += Link(() => loadCheck.In());
			loadCheck.True += Link(() => log.Log(5411));
			loadCheck.False += Link(() => log.Log(5410));
			loaded.Out += Link(() =>
			{
				// The test expects the True branch, 5421, and not 5420.
				tutorials.In();
				if (tutorials.True)
				{
					log.Log(5421);
				}
				if (tutorials.False)
				{
					log.Log(5420);
				}
			});
			loaded.Out += Link(() =>
			{
				// Passing false makes NoTeleporting true; the overlay node then clears
				// HideOverlayGUI, and the bool and float logs write True and 2.5, each checked
				// once.
				teleport.In(false);
				if (teleport.Out)
				{
					overlay.In();
					if (overlay.Out)
					{
						logBool.Log(true);
						if (logBool.Out)
						{
							logFloat.Log(2.5f);
						}
					}
				}
			});
		}
	}

	/// <summary>Job 5, interface nodes: cursor and image displayer.</summary>
	public class Diagram_5c0000000000000000000000000000f1 : Context
	{
		protected override void Wire()
		{
			var loaded = Node<PosScriptEvent_Loaded>();
			var cursor = Node<PosScriptCursor_SetDefault>();
			var open = Node<PosScriptImageDisplayer_Open>();
			loaded.Out += Link(() => cursor.In("PointerWait"));
			// With these flags the test sees a picture 1080 high; with the flags it passes when
			// reopening, one 1920 wide.
			loaded.Out += Link(() => open.In("Script/Picture", true, false, false, true, true, 0, false));
		}
	}

	/// <summary>Job 5, episode helpers: hotspot key, launcher, achievement.</summary>
	public class Diagram_5c0000000000000000000000000000f2 : Context
	{
		protected override void Wire()
		{
			var loaded = Node<PosScriptEvent_Loaded>();
			var hotspotKey = Node<EvdaZoMeta_RueSetHotspotKey>();
			var launcher = Node<EvdaZoMeta_CognitionMethodLauncher>();
			var achievement = Node<EvdaZoSteam_UnlockAchievement>();
			// Moves the object Safe to the position of Marker_Safe, which is (1, 2, 3) in the
			// test; the test also adds a HotspotKeyManager object.
			loaded.Out += Link(() => hotspotKey.In("Safe", "Marker_Safe"));
			// AutoblinkOff on the named character object clears autoblinkAllowed on its
			// CharacterProperties.
			loaded.Out += Link(() => launcher.In("AutoblinkOff", "Rue", null, null, null));
			// The test reads the unlock back as the PlayerPrefs int 1 under the same name.
			loaded.Out += Link(() => achievement.In("EP3.ScriptTest"));
		}
	}
}

/// <summary>The game's global variables with the test scenes' inventory items.</summary>
public class ScriptTestGlobals : GlobalVariableContext
{
	public ScriptTestGlobals()
	{
		// These names must match the Get<InventoryItem> lookups in the inventory diagram and in
		// Item.
		DeclareItem("Key");
		DeclareItem("Rope");
		DeclareItem("Grapple");
	}
}

public class ScriptTests : GameRun
{
	const string Room = "ScriptRoom";
	const string Empty = "5c000000000000000000000000000000";
	/// <summary>
	/// xUnit makes a new instance for each test, so this holds the log length at that test's start
	/// and NewLog skips earlier lines.
	/// </summary>
	readonly int logStart = Debug.Lines.Count;

	/// <summary>
	/// A new game with the test items in the global variables and the game's interface manager,
	/// as GameSetup makes it; the items' icons are the inventory cursors the pane draws.
	/// </summary>
	public ScriptTests()
	{
		Globals.Use(new ScriptTestGlobals());
		SaveGame.IsNewGame = true;
		Melnoro.Config.GameSetup.Create();
		AddItemCursors("Key", "Rope", "Grapple");
	}

	/// <summary>Loads a scene holding its objects and a PosScript with the given diagram, as a level load does.</summary>
	static void Visit(string scene, string uuid, Action objects = null)
	{
		// The builder runs when the scene loads: test objects first, then the script, so Loaded
		// links can find those objects.
		Engine.RegisterScene(scene, () =>
		{
			if (objects != null) objects();
			AddSceneScript(scene, uuid);
		});
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		// Three frames let the load finish and Loaded fire before the test asserts.
		Frames(3);
	}

	/// <summary>The scene's timeline "Timeline" with the given events, all at its start.</summary>
	static void Timeline(params GameEvent[] events)
	{
		// The sequence lasts half a second; each event is reparented under it and loaded at time
		// zero for 0.1 seconds.
		Sequence sequence = Sequence.AddSequence("Timeline", 1, TimeSpan.FromSeconds(0.5));
		foreach (GameEvent e in events)
		{
			e.transform.parent = sequence.transform;
			sequence.ReloadEvent(0, e.name, TimeSpan.Zero, TimeSpan.FromSeconds(0.1));
		}
	}

	static T Event<T>(string name) where T : GameEvent { return new GameObject(name).AddComponent<T>(); }

	static GameObject Thing(string name, Vector3 position)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// A prefix match over the lines written since logStart; for example, "530" matches 5301 to
	/// 5305.
	/// </summary>
	List<string> NewLog(string prefix) { return Debug.Lines.Skip(logStart).Where(l => l.StartsWith(prefix)).ToList(); }

	static object SceneValue(string name)
	{
		// The value is read through the script's save data, so tests see what a save would store.
		return PosScript.CurrentSceneScript.SaveScriptData().currentSceneScriptValues[name];
	}

	static InventoryItem Item(string name) { return PosScript.GlobalContext.Get<InventoryItem>(name); }

	[Fact]
	public void ADiagramRunsItsLinkedNodesAndKeepsItsValuesAcrossSceneRevisits()
	{
		// The first visit draws Target; the test then leaves for a hall with the empty diagram and
		// returns, after which Target is unchanged and 5101 appears once across both visits.
		Visit(Room, "5c0000000000000000000000000000b1");
		Assert.Equal("1", SceneValue("Target"));

		Visit("ScriptHall", Empty);
		Visit(Room, "5c0000000000000000000000000000b1");

		Assert.Equal("1", SceneValue("Target"));
		Assert.Single(NewLog("5101"));
	}

	[Fact]
	public void TheInventoryPaneShowsTheItemsSelectsOnClickAndFiresLookAndCombine()
	{
		Visit(Room, "5c0000000000000000000000000000a1");
		Assert.Equal(new[] { "Key", "Rope" }, PosScript.OwnedInventoryItems);

		// Clicking the frame opens the pane; 15 frames let it open before its icons are clicked.
		Click("inv_frame");
		Frames(15);
		Assert.NotNull(TextScreen.Find("RopeIcon"));
		Click("KeyIcon");
		Assert.Equal("Key", PosScript.CurrentItem);

		Frames(15);
		Click("inv_frame");
		Frames(15);
		// The Look cursor and then the key fire Look once; the Combine cursor, the key and the
		// rope fire Combine, leaving Grapple as the one owned and current item while Key drops to
		// EverOwned.
		Click("InventoryCursorLook");
		Click("KeyIcon");
		Assert.Single(NewLog("5201"));

		Click("InventoryCursorCombine");
		Click("KeyIcon");
		Click("RopeIcon");
		Assert.Single(NewLog("5203"));
		Assert.Equal(new[] { "Grapple" }, PosScript.OwnedInventoryItems);
		Assert.Equal(InventoryItemStatus.EverOwned, Item("Key").Status);
		Assert.Equal("Grapple", PosScript.CurrentItem);
	}

	[Fact]
	public void ItemsCountFromZeroAndClearingTheHeldItemSelectsNothing()
	{
		Visit(Room, Empty);
		new PosScriptInv_AddItem().In(Item("Key"));
		new PosScriptInv_AddItem().In(Item("Rope"));
		// Indexes follow the order of adding and start from 0.
		Assert.Equal(0, Item("Key").Index);
		Assert.Equal(1, Item("Rope").Index);

		PosScript.CurrentItem = null;
		Assert.Null(PosScript.CurrentItem);

		// A removed item keeps its record with status EverOwned.
		new PosScriptInv_RemoveItem().In(Item("Rope"));
		Assert.Equal(InventoryItemStatus.EverOwned, Item("Rope").Status);
		Assert.Equal(new[] { "Key" }, PosScript.OwnedInventoryItems);
	}

	[Fact]
	public void AnItemMovedToANewBagIsTheOnlyItemThereAndBagsSwitchBack()
	{
		Visit(Room, Empty);
		new PosScriptInv_AddItem().In(Item("Key"));
		new PosScriptInv_AddItem().In(Item("Rope"));

		// Moving Key to bag 2 takes it out of bag 1's owned list.
		new PosScriptInv_MoveItem().In(2, Item("Key"));
		Assert.Equal(new[] { "Rope" }, PosScript.OwnedInventoryItems);

		// Switching to bag 2 shows only Key; Check on bag 2 fires True, and the selected Key reads
		// active until the switch back to bag 1.
		new PosScriptInv_Switch().In(2);
		Assert.Equal(new[] { "Key" }, PosScript.OwnedInventoryItems);
		var check = new PosScriptInv_Check();
		bool inBagTwo = false;
		check.True += (sender, e) => inBagTwo = true;
		check.In(2);
		Assert.True(inBagTwo);
		var select = new PosScriptInv_Select();
		select.In(Item("Key"));
		var active = new PosScriptInv_IsActive();
		active.In(Item("Key"));
		Assert.True(active.IsActive);

		new PosScriptInv_Switch().In(1);
		Assert.Equal(new[] { "Rope" }, PosScript.OwnedInventoryItems);
		Assert.False(active.IsActive);
	}

	[Fact]
	public void ASubroutineCalledFromTheDiagramRunsAndThenFiresItsReturn()
	{
		Visit(Room, "5c0000000000000000000000000000c1");

		Assert.Equal(new[] { "5301", "5302", "5303", "5304", "5305" }, NewLog("530"));
	}

	[Fact]
	public void HintPagesFromTheTimelineShowOnTheHintPadAndItsBrainRevealsAnAnswer()
	{
		// Three pages are added, one of Door's two answers is revealed and Safe is removed, all at
		// time zero of the timeline that the sequence diagram plays.
		Visit(Room, "5c0000000000000000000000000000d1", () =>
		{
			var addDoor = Event<HintPageAddEvent>("Add Door");
			addDoor.Uuid = "Door";
			addDoor.TotalAnswers = 2;
			var addSafe = Event<HintPageAddEvent>("Add Safe");
			addSafe.Uuid = "Safe";
			addSafe.TotalAnswers = 1;
			var addGate = Event<HintPageAddEvent>("Add Gate");
			addGate.Uuid = "Gate";
			addGate.TotalAnswers = 1;
			var reveal = Event<HintPageRevealAnswerEvent>("Reveal Door");
			reveal.Uuid = "Door";
			var remove = Event<HintPageRemoveEvent>("Remove Safe");
			remove.Uuid = "Safe";
			Timeline(addDoor, addSafe, addGate, reveal, remove);
		});
		PosScript.SetGlobalBool("Global_PlayerIsCordelia", true);
		// 30 frames let the timeline's events run before the pad is opened.
		Frames(30);

		Click("Hintpad_Trans");

		Assert.NotNull(TextScreen.Find("Hint_Door_Question"));
		Assert.NotNull(TextScreen.Find("Hint_Door_Answer1"));
		Assert.Null(TextScreen.Find("Hint_Door_Answer2"));
		Assert.Null(TextScreen.Find("Hint_Safe_Question"));

		// The unrevealed page shows the brain; clicking it reveals the answer.
		Assert.Null(TextScreen.Find("Hint_Gate_Answer1"));
		// Gate's answer was never revealed, so it stays hidden until the brain is clicked.
		Click("Brain");
		Assert.NotNull(TextScreen.Find("Hint_Gate_Answer1"));
	}

	[Fact]
	public void HintBagsKeepTheirPagesApartAndClearOneBagOrAll()
	{
		Visit(Room, Empty);
		// The fourth argument picks the bag: First goes in 1 and Second in 2; GetHintBook returns
		// only the current bag, here bag 1.
		PosScript.AddHintPage("First", 1, 0, 1, false);
		PosScript.AddHintPage("Second", 1, 0, 2, false);
		Assert.Equal(new[] { "First" }, PosScript.GetHintBook().Select(p => p.uuid));

		new PosScriptMainMenu_SwitchHintBag().In(2);
		Assert.Equal(new[] { "Second" }, PosScript.GetHintBook().Select(p => p.uuid));

		// Clearing bag 2 leaves First in GetHintBooks; clearing with 0 leaves GetHintBooks empty.
		new PosScriptHintBook_Clear().In(2);
		Assert.Equal(new[] { "First" }, PosScript.GetHintBooks().Select(p => p.uuid));
		new PosScriptHintBook_Clear().In(0);
		Assert.Empty(PosScript.GetHintBooks());
	}

	[Fact]
	public void MetaNodesPassTheirLinksOnAndAFreshSceneIsNotLoadedFromASave()
	{
		// Both flags are set opposite to the expected outcome: the fresh load must report that it
		// did not come from a save, and the overlay node must show the overlay again.
		PosScript.LoadedFromSave = true;
		PosGuiLayers.HideOverlayGUI = true;
		Visit(Room, "5c0000000000000000000000000000e1");

		Assert.Equal(new[] { "5401", "5402", "5410", "5421" }, NewLog("54"));
		Assert.Single(NewLog("True"));
		Assert.Single(NewLog("2.5"));
		Assert.True(PosGuiLayers.NoTeleporting);
		Assert.False(PosGuiLayers.HideOverlayGUI);
	}

	[Fact]
	public void CursorAndImageDisplayerNodesChangeTheScreen()
	{
		Visit(Room, "5c0000000000000000000000000000f1");

		Assert.Equal("PointerWait", ((PosUiCursorManager)LogicManager.InterfaceManager.CursorManager).Cursor.Name);
		var picture = TextScreen.Find("Picture");
		Assert.NotNull(picture);
		Assert.Equal(1080f, picture.Rect.height);

		// Clicking the displayer's X removes the picture before any frame passes; the Close node
		// does so after one frame.
		Click("X");
		Assert.Null(TextScreen.Find("Picture"));

		new PosScriptImageDisplayer_Open().In("Script/Picture", false, true, false, false, false, 0, true);
		Frames(1);
		Assert.Equal(1920f, TextScreen.Find("Picture").Rect.width);
		new PosScriptImageDisplayer_Close().In();
		Frames(1);
		Assert.Null(TextScreen.Find("Picture"));
	}

	[Fact]
	public void EpisodeHelperNodesMoveTheHotspotStopTheBlinkAndUnlockTheAchievement()
	{
		Visit(Room, "5c0000000000000000000000000000f2", () =>
		{
			// The hotspot key manager, the object to move, its marker and a character object are
			// built before the script, so its Loaded links find them.
			Thing("HotspotKeyManager", Vector3.zero).AddComponent<MelsaRixHotspotKeyManager>();
			Thing("Safe", Vector3.zero);
			Thing("Marker_Safe", new Vector3(1, 2, 3));
			Thing("Rue", Vector3.zero).AddComponent<CharacterProperties>();
		});

		Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("Safe").transform.position);
		Assert.False(GameObject.Find("Rue").GetComponent<CharacterProperties>().autoblinkAllowed);
		Assert.Equal(1, PlayerPrefs.GetInt("EP3.ScriptTest", 0));
	}

	[Fact]
	public void TimelineEventsLoadMountDisableAndRecolourSceneObjects()
	{
		Visit(Room, "5c0000000000000000000000000000d1", () =>
		{
			// The lamp sits under CloseupCam_LightGroup; with turnOffLights set, the disable event
			// turns it off along with the camera.
			Thing("CloseupCam", Vector3.zero).AddComponent<Camera>();
			Thing("Lamp", Vector3.zero).AddComponent<Light>().transform.parent = Thing("CloseupCam_LightGroup", Vector3.zero).transform;
			Thing("Table", new Vector3(0, 1, 0));
			Thing("Shelf", new Vector3(4, 0, 0));
			Thing("Crate", Vector3.zero);
			Thing("Sign", Vector3.zero).AddComponent<MeshRenderer>();

			var disable = Event<DisableCameraEvent>("Disable");
			disable.disableCameraName = "CloseupCam";
			disable.turnOffLights = true;
			// Loads item Cup from subfolder Kitchen as Teacup at the Table marker (0, 1, 0), under
			// a parent named Items, with a hover object that calls UseCup.
			var load = Event<DynamicLoadEvent>("Load");
			load.objectType = DynamicLoadEvent.LoadOptionsEnum.Item;
			load.nameOfObject = "Cup";
			load.subfolderName = "Kitchen";
			load.newObjectName = "Teacup";
			load.startingPositionMarkerName = "Table";
			load.useHoverGameObject = true;
			load.hoverGameObject = new DynamicLoadEventHoverGameObject { HotspotKey = "Cup", SubroutineName = "UseCup" };
			// After dismounting, Lid has no parent and sits at the Shelf marker (4, 0, 0).
			var dismount = Event<DisMountEvent>("Dismount");
			dismount.disMountObjName = "Lid";
			dismount.dismountToMarker = true;
			dismount.dismountMarkerName = "Shelf";
			var unload = Event<DynamicUnloadEvent>("Unload");
			unload.objectList = new List<DynamicUnloadEventObject> { new DynamicUnloadEventObject { objName = "Crate", animationList = new List<string>() } };
			var emissive = Event<EmissiveColorChangeEvent>("Emissive");
			emissive.targetName = "Sign";
			// With gradualShift off, the test expects _Emission to be red after the frames below.
			emissive.gradualShift = false;
			emissive.endColor = Color.red;
			Timeline(disable, load, dismount, unload, emissive);
		});
		// 30 frames let all five events, each placed at time zero, run.
		Frames(30);

		Assert.False(GameObject.Find("CloseupCam").GetComponent<Camera>().enabled);
		Assert.False(GameObject.Find("Lamp").GetComponent<Light>().enabled);
		GameObject cup = GameObject.Find("Teacup");
		Assert.Equal("Items", cup.transform.parent.name);
		Assert.Equal(new Vector3(0, 1, 0), cup.transform.position);
		Assert.Equal("UseCup", cup.GetComponent<HoverGameObject>().SubroutineName);
		Assert.Null(GameObject.Find("Lid").transform.parent);
		Assert.Equal(new Vector3(4, 0, 0), GameObject.Find("Lid").transform.position);
		Assert.Null(GameObject.Find("Crate"));
		Assert.Equal(Color.red, GameObject.Find("Sign").GetComponent<Renderer>().material.GetColor("_Emission"));
	}
}
