// Cognition powers: the cognition bar (MelsaRixCognitionBar through ICognitionBar), the listener
// components and nodes of CognitionScripts.cs and EvdaZoCognition_*.cs, driven by a diagram in a
// scene as the game builds them, with clicks queued through EngineInput.
using System.Collections.Generic;
using System.Linq;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Script;
using Melnoro.Ui.Rue;
using UnityEngine;
using Xunit;

namespace Melnoro.Script.Generated
{
	/// <summary>
	/// The global variables of the test game: the game's own, three items, a memory that is
	/// available and the doorway's flag.
	/// </summary>
	public class RoomGlobals : GlobalVariableContext
	{
		/// <summary>
		/// Only these five globals are declared; the Unlocked_ flags and the friend name that the
		/// tests also use are written later through PosScript.SetGlobalBool and SetGlobalString.
		/// </summary>
		public RoomGlobals()
		{
			DeclareItem("Badge");
			DeclareItem("Key");
			DeclareItem("Lamp");
			// The memory strip test expects one memory slot and, once it is chosen, the
			// EnterVision_Lake subroutine.
			Declare<bool>("Memory_Lake_Available", true, true);
			// Starts false; the doorway test reads it as true after moving the player onto the
			// Doorway, and takes that as the sign that the trigger's sequence played.
			Declare<bool>("Corridor_Seen", false, true);
		}
	}

	/// <summary>
	/// The test room's diagram: subroutines and effects, a post-cognition action on the clock, a
	/// projection trio and default, regression on the desk with the drawer as its stage-two
	/// object, pre-cognition on the photo, three items given to the player and the synergy tag
	/// "Door" on the badge and the key. Every action writes its name to Calls.
	/// </summary>
	public class Diagram_c06a1710c06a1710c06a1710c06a1710 : Context
	{
		public const string Uuid = "c06a1710c06a1710c06a1710c06a1710";

		/// <summary>
		/// Static, so it outlives each diagram instance and each test. LoadRoom clears it before a
		/// load and EnterCognition clears it again after entering, and the assertions compare it in
		/// the order the handlers fired.
		/// </summary>
		public static readonly List<string> Calls = new List<string>();

		/// <summary>
		/// Setup nodes hang off the Out of the PosScriptEvent_Loaded node, so they run when the
		/// diagram's load event fires. The test-only steps at the end are reached only through
		/// subroutines that the tests call by name.
		/// </summary>
		protected override void Wire()
		{
			PosScriptEvent_Loaded loaded = Node<PosScriptEvent_Loaded>();
			// The tests expect Cognition_Started on entry, Cognition_Finished just before a
			// power's own action, and Cognition_Canceled just before the cancel effect.
			foreach (string name in new[] { "Cognition_Started", "Cognition_Finished", "Cognition_Canceled" })
			{
				Subroutine(name).Triggered += Record(name);
			}

			// Triggered and Canceled are recorded separately: entering gives "Effects triggered"
			// right after Cognition_Started, and leaving by cancel gives "Effects canceled".
			PosScriptCognition_SetEffects effects = Node<PosScriptCognition_SetEffects>();
			effects.Triggered += Record("Effects triggered");
			effects.Canceled += Record("Effects canceled");
			loaded.Out += Link(() => effects.In());

			// Clock is bound here as the post-cognition object and again below as a projection
			// object, so a click on it can count for either power.
			Bind<PosScriptCognition_PostCognitionListener>("Clock");
			PosScriptCognition_SetPostCognition clock = Node<PosScriptCognition_SetPostCognition>();
			clock.Triggered += Record("Post-cognition Clock");
			// GameObject.Find runs inside the lambda, so the object is looked up when the load
			// event fires, not while Wire runs.
			loaded.Out += Link(() => clock.In(GameObject.Find("Clock")));

			Bind<PosScriptCognition_ProjectionListener>("Letter");
			Bind<PosScriptCognition_ProjectionListener>("Photo");
			Bind<PosScriptCognition_ProjectionListener>("Vase");
			Bind<PosScriptCognition_ProjectionListener>("Clock");
			// The record names the trio in declared order, Letter, Photo, Vase; the projection
			// test picks the same three in another order and still expects this record.
			EvdaZoCognition_SetProjection trio = Node<EvdaZoCognition_SetProjection>();
			trio.Triggered += Record("Projection Letter Photo Vase");
			loaded.Out += Link(() => trio.In(GameObject.Find("Letter"), GameObject.Find("Photo"), GameObject.Find("Vase")));
			// The projection test at the end of this class expects this action when only Letter
			// and Photo are selected, a set that matches no trio.
			PosScriptCognition_SetDefaultProjectionAction projectionDefault = Node<PosScriptCognition_SetDefaultProjectionAction>();
			projectionDefault.Triggered += Record("Projection default");
			loaded.Out += Link(() => projectionDefault.In());

			Bind<PosScriptCognition_RegressionListener>("Desk");
			EvdaZoCognition_SetRegression desk = Node<EvdaZoCognition_SetRegression>();
			desk.Triggered += Record("Regression triggered");
			desk.Error += Record("Regression error");
			desk.Finished += Record("Regression finished");
			loaded.Out += Link(() => desk.In(GameObject.Find("Desk")));
			// During stage two, selecting the Drawer fires its Out, which calls True on the notify
			// node. Until that happens the button records "Regression error" instead of finishing.
			PosScriptCognition_HoverRegressionObject drawer = Bind<PosScriptCognition_HoverRegressionObject>("Drawer");
			PosScriptCognition_NotifyRegression passed = Node<PosScriptCognition_NotifyRegression>();
			drawer.Out += Link(() => passed.True());

			Bind<PosScriptCognition_PreCognitionListener>("Photo");
			PosScriptCognition_SetPreCognition photo = Node<PosScriptCognition_SetPreCognition>();
			photo.Triggered += Record("Pre-cognition Photo");
			loaded.Out += Link(() => photo.In(GameObject.Find("Photo")));

			// foreach gives each lambda its own copy of item, so each of the three AddItem nodes
			// adds a different item on load.
			foreach (string item in new[] { "Badge", "Key", "Lamp" })
			{
				PosScriptInv_AddItem add = Node<PosScriptInv_AddItem>();
				loaded.Out += Link(() => add.In(Get<InventoryItem>(item)));
			}
			// The action is set for the tag Door. Badge and Key carry that tag and it is toggled
			// on, so finishing synergy with both items is expected to record "Synergy Door".
			EvdaZoCognition_Synergy_SetAction door = Node<EvdaZoCognition_Synergy_SetAction>();
			door.Triggered += Record("Synergy Door");
			loaded.Out += Link(() => door.In(2, "Door"));
			foreach (string item in new[] { "Badge", "Key" })
			{
				EvdaZoCognition_Synergy_TagItem tag = Node<EvdaZoCognition_Synergy_TagItem>();
				loaded.Out += Link(() => tag.In(Get<InventoryItem>(item), "Door"));
			}
			EvdaZoCognition_Synergy_ToggleTag toggle = Node<EvdaZoCognition_Synergy_ToggleTag>();
			loaded.Out += Link(() => toggle.In(true, "Door"));
			EvdaZoCognition_Synergy_SetDefaultAction synergyDefault = Node<EvdaZoCognition_Synergy_SetDefaultAction>();
			synergyDefault.Triggered += Record("Synergy default");
			loaded.Out += Link(() => synergyDefault.In());
			EvdaZoCognition_Synergy_SetErrorAction synergyError = Node<EvdaZoCognition_Synergy_SetErrorAction>();
			synergyError.Triggered += Record("Synergy error");
			loaded.Out += Link(() => synergyError.In());

			Subroutine("EnterVision_Lake").Triggered += Record("EnterVision_Lake");

			// Script steps the tests start by name, as subroutines.
			PosScriptCognition_EnterSynergy enterSynergy = Node<PosScriptCognition_EnterSynergy>();
			// Synergy starts with the Badge already picked; the synergy tests then add one more
			// item by clicking its icon.
			Subroutine("EnterSynergy").Triggered += Link(() => enterSynergy.In(Get<InventoryItem>("Badge"), false, false));
			PosScriptCognition_LockOn lockOn = Node<PosScriptCognition_LockOn>();
			Subroutine("LockCognition").Triggered += Link(() => lockOn.In());
			PosScriptCognition_LockOff lockOff = Node<PosScriptCognition_LockOff>();
			Subroutine("UnlockCognition").Triggered += Link(() => lockOff.In());
			// global:: picks the Sequence type in the global namespace rather than any Sequence
			// reachable from Melnoro.Script.Generated. The scene object is found by the sequence's
			// name when the subroutine runs.
			foreach (string sequence in new[] { "Enter Cognition", "Exit Cognition" })
			{
				PosScriptSeq_Play play = Node<PosScriptSeq_Play>();
				Subroutine("Play " + sequence).Triggered += Link(() => play.In(GameObject.Find(sequence).GetComponent<global::Sequence>()));
			}
			PosScriptCognition_Exit exit = Node<PosScriptCognition_Exit>();
			// The exit test waits 32 frames and then expects "Exit done" alongside the cancel
			// records.
			exit.Out += Record("Exit done");
			Subroutine("ExitCognition").Triggered += Link(() => exit.In(false));
		}

		/// <summary>
		/// Each call makes its own Subroutine_Add node, registers the name with it on load, and
		/// returns the node so that callers can attach handlers to Triggered.
		/// </summary>
		private PosScriptSubroutine_Add Subroutine(string name)
		{
			PosScriptSubroutine_Add subroutine = Node<PosScriptSubroutine_Add>();
			Node<PosScriptEvent_Loaded>().Out += Link(() => subroutine.In(name));
			return subroutine;
		}

		/// <summary>
		/// Each call returns a new handler that holds its own captured string, so one node event
		/// can record under its own name.
		/// </summary>
		private static System.EventHandler Record(string call)
		{
			return Link(() => Calls.Add(call));
		}
	}
}

/// <summary>
/// Frames and Click are called without qualifiers, so they are members of GameRun.
/// </summary>
public class CognitionTests : GameRun
{
	private static List<string> Calls
	{
		get { return Melnoro.Script.Generated.Diagram_c06a1710c06a1710c06a1710c06a1710.Calls; }
	}

	/// <summary>
	/// Cast and read again on each access, so after a reload it gives the bar of the interface
	/// manager that is current then.
	/// </summary>
	private static ICognitionBar Bar
	{
		get { return ((IRueInterfaceManager)LogicManager.InterfaceManager).CognitionBar; }
	}

	/// <summary>
	/// Loads the test room the way a level loads, with the test game's global variables: the scene's
	/// PosScript runs the diagram once the interface manager (made by GameSetup, or again by GameRun
	/// after an earlier test) releases it.
	/// </summary>
	private static void LoadRoom(params string[] unlocked)
	{
		// Globals and setup come before the power flags, and all of them come before the scene is
		// registered and loaded.
		Globals.Use(new Melnoro.Script.Generated.RoomGlobals());
		Melnoro.Config.GameSetup.Create();
		AddItemCursors("Badge", "Key", "Lamp");
		// All six flags are written on every call, true only for the names passed in. LoadRoom()
		// with no arguments therefore clears every power, and no flag carries over from an earlier
		// test.
		foreach (string power in new[] { "Post_Cognition", "Pre_Cognition", "Projection", "Regression", "Synergy", "Memories" })
		{
			PosScript.SetGlobalBool("Unlocked_" + power, System.Array.IndexOf(unlocked, power) >= 0);
		}
		Calls.Clear();
		// The scene is built from the Resources prefab by the registered factory; the five frames
		// let it load before the test acts.
		Engine.RegisterScene("CognitionRoom", () => Object.Instantiate(Resources.Load("Cognition/CognitionRoom")));
		Engine.LoadFirstScene("CognitionRoom");
		Frames(5);
	}

	/// <summary>
	/// The button's hotspot is (92, 180) from the top of the button image, which sits on the
	/// bottom edge of the screen; the placeholder image is 1 px high.
	/// </summary>
	private static void ClickButton(int frames = 40)
	{
		// The image top is at Screen.height - 1, and the hotspot is 180 below it. On a 600-pixel
		// screen the click goes to (92, 779). Tests pass 5 frames to look at the screen halfway
		// through the flash.
		EngineInput.Click(92, Screen.height - 1 + 180);
		Frames(frames);
	}

	/// <summary>The room loaded with those powers, cognition entered and its calls so far cleared.</summary>
	private static void EnterCognition(params string[] unlocked)
	{
		LoadRoom(unlocked);
		ClickButton();
		// This drops Cognition_Started and "Effects triggered", so a test's assertions see only
		// what follows entry.
		Calls.Clear();
	}

	private static void ClickExit()
	{
		// Same origin as the cognition button, with the hotspot at (173, 189). On a 600-pixel
		// screen the click goes to (173, 788).
		EngineInput.Click(173, Screen.height - 1 + 189);
		Frames(40);
	}

	private static void ClickObject(string name)
	{
		Vector3 viewport = Camera.main.WorldToViewportPoint(GameObject.Find(name).transform.position);
		// Viewport y is flipped with 1 - y to give a click measured from the top. For example,
		// viewport (0.5, 0.25) on an 800x600 screen becomes the click (400, 450).
		EngineInput.Click(viewport.x * Screen.width, (1 - viewport.y) * Screen.height);
		Frames(2);
	}

	/// <summary>
	/// Runs a step of the room's script, as other code calls a subroutine, and waits that many frames more.
	/// </summary>
	private static void Run(string subroutine, int wait = 0)
	{
		// The wait is two frames plus the extra. Run("ExitCognition", 30) waits 32 frames in all.
		LogicManager.InterfaceManager.CallSubroutine(subroutine, new CountingAction());
		Frames(2 + wait);
	}

	[Fact]
	public void EnteringCognitionFlashesSwitchesTheModeAndCallsCognitionStarted()
	{
		LoadRoom("Post_Cognition");
		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);

		// Five frames into the flash, the fader is not faded in, the mode is still None and
		// nothing is recorded. After 35 more frames, 40 in all, the mode has switched.
		ClickButton(5);
		Assert.False(LogicManager.InterfaceManager.ScreenFader.IsFadedIn());
		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
		Assert.Empty(Calls);
		Frames(35);

		Assert.Equal(CognitionMode.NoPowerSelected, Bar.CurrentCognitionMode);
		Assert.Equal(new[] { "Cognition_Started", "Effects triggered" }, Calls);
		// The exit tests check that this effect is disabled again after a cancel.
		Assert.True(Camera.main.GetComponent<DesaturateEffect>().enabled);
	}

	[Fact]
	public void PostCognitionConfirmsTheSelectedObjectOrShowsTheErrorFlash()
	{
		EnterCognition("Post_Cognition");

		// With nothing selected the button gives the error flash and cognition stays on.
		ClickButton(5);
		Assert.False(LogicManager.InterfaceManager.ScreenFader.IsFadedIn());
		Frames(35);
		Assert.Equal(CognitionMode.NoPowerSelected, Bar.CurrentCognitionMode);
		Assert.Empty(Calls);

		ClickObject("Clock");
		// One click is enough to select post-cognition. The button then records Cognition_Finished
		// before the power's own action.
		Assert.Equal(CognitionMode.PostCognition, Bar.CurrentCognitionMode);
		ClickButton();

		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
		Assert.Equal(new[] { "Cognition_Finished", "Post-cognition Clock" }, Calls);
	}

	[Fact]
	public void PreCognitionTakesOverTheOtherPowersOnceUnlocked()
	{
		EnterCognition("Post_Cognition", "Projection", "Pre_Cognition");

		ClickObject("Clock");
		// With Pre_Cognition unlocked, clicking Clock no longer selects post-cognition, though
		// Clock has a post-cognition listener.
		Assert.Equal(CognitionMode.NoPowerSelected, Bar.CurrentCognitionMode);
		ClickObject("Photo");
		Assert.Equal(CognitionMode.PreCognition, Bar.CurrentCognitionMode);
		ClickButton();

		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
		Assert.Equal(new[] { "Cognition_Finished", "Pre-cognition Photo" }, Calls);
	}

	[Fact]
	public void ProjectionMatchesThreeObjectsInAnyOrder()
	{
		EnterCognition("Projection");

		ClickObject("Vase");
		ClickObject("Letter");
		ClickObject("Clock");
		ClickObject("Photo");
		// After four clicks only the first three are kept, and Photo is left out. The selection
		// list is read through the listener type, so it is static and shared by the listeners.
		Assert.Equal(new[] { "Vase", "Letter", "Clock" }, PosScriptCognition_ProjectionListener.selectedGameObjects.ConvertAll(o => o.name));
		// The test expects the second Clock click to drop Clock, so that Photo takes the third
		// place and the set becomes the trio.
		ClickObject("Clock");
		ClickObject("Photo");
		Assert.Equal(CognitionMode.Projection, Bar.CurrentCognitionMode);
		ClickButton();

		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
		Assert.Equal(new[] { "Cognition_Finished", "Projection Letter Photo Vase" }, Calls);
	}

	[Fact]
	public void ProjectionOfAnotherSelectionFallsBackToTheDefaultAction()
	{
		EnterCognition("Projection");

		ClickObject("Letter");
		ClickObject("Photo");
		// Two objects match no trio, so the default action runs after Cognition_Finished.
		ClickButton();

		Assert.Equal(new[] { "Cognition_Finished", "Projection default" }, Calls);
	}

	[Fact]
	public void RegressionRunsInTwoStagesAndEndsOnlyAfterThePuzzleIsPassed()
	{
		EnterCognition("Regression");

		ClickObject("Desk");
		// The first press only starts stage two: Triggered is recorded, but no Cognition_Finished,
		// and the mode stays Regression.
		ClickButton();
		Assert.Equal(new[] { "Regression triggered" }, Calls);
		Assert.True(Bar.IsStageTwoRegression());
		Assert.Equal(CognitionMode.Regression, Bar.CurrentCognitionMode);

		// Pressed again before the Drawer is selected, the button records the error and cognition
		// stays in stage two.
		ClickButton();
		Assert.Equal(new[] { "Regression triggered", "Regression error" }, Calls);

		ClickObject("Drawer");
		// After the Drawer has passed the puzzle, the press leaves stage two, records
		// Cognition_Finished, then Finished, and the mode returns to None.
		ClickButton();
		Assert.False(Bar.IsStageTwoRegression());
		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
		Assert.Equal(new[] { "Regression triggered", "Regression error", "Cognition_Finished", "Regression finished" }, Calls);
	}

	[Fact]
	public void TheExitButtonCancelsCognitionWithTheCancelEffect()
	{
		EnterCognition("Post_Cognition");
		ClickObject("Clock");

		// Canceling with an object selected records no Cognition_Finished and no power action, and
		// it turns off both camera effects.
		ClickExit();

		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
		Assert.Equal(new[] { "Cognition_Canceled", "Effects canceled" }, Calls);
		Assert.False(Camera.main.GetComponent<DesaturateEffect>().enabled);
		Assert.False(Camera.main.GetComponent<NoiseEffect>().enabled);
	}

	[Fact]
	public void TheExitNodeCancelsAndGoesOnAfterASecond()
	{
		EnterCognition("Post_Cognition");

		Run("ExitCognition", 30);

		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
		// The records are compared after sorting, so only the set of three counts here, not their
		// order.
		Assert.Equal(new[] { "Cognition_Canceled", "Effects canceled", "Exit done" }, Calls.OrderBy(c => c));
	}

	[Fact]
	public void ALockedBarIgnoresItsButtonUntilUnlocked()
	{
		LoadRoom("Post_Cognition");
		// After locking, the button leaves the mode at None; after unlocking, the same click
		// enters cognition.
		Run("LockCognition");

		ClickButton();
		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);

		Run("UnlockCognition");
		ClickButton();
		Assert.Equal(CognitionMode.NoPowerSelected, Bar.CurrentCognitionMode);
	}

	[Fact]
	public void ForceRegressionGivesTheErrorFlashUntilThePuzzleIsPassed()
	{
		LoadRoom("Regression");
		// The cast reaches ForceRegression through the concrete bar type. The log count is kept so
		// that the later check looks only at lines logged after this point.
		MelsaRixCognitionBar bar = (MelsaRixCognitionBar)Bar;
		int logged = Debug.Lines.Count;

		// Cognition is not entered first. The first call records Triggered, and the second, made
		// before the puzzle is passed, records the error.
		bar.ForceRegression(false, GameObject.Find("Desk"));
		Frames(40);
		bar.ForceRegression(false, GameObject.Find("Desk"));
		Frames(40);
		Assert.Equal(new[] { "Regression triggered", "Regression error" }, Calls);

		// An object without regression actions gets the plain error flash.
		bar.ForceRegression(false, GameObject.Find("Drawer"));
		Frames(40);
		// Skip(logged) limits the check to lines written by these calls, so no exception may be
		// logged while the Drawer is forced.
		Assert.DoesNotContain(Debug.Lines.Skip(logged), line => line.Contains("Exception"));

		// Selecting the Drawer passes the puzzle, so the next ForceRegression on the Desk finishes
		// and cognition ends.
		ClickObject("Drawer");
		bar.ForceRegression(false, GameObject.Find("Desk"));
		Frames(40);
		Assert.Equal(new[] { "Regression triggered", "Regression error", "Cognition_Finished", "Regression finished" }, Calls);
		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
	}

	[Fact]
	public void TheTrustMeterShowsTheCurrentFriendAndNotThePreviousFriendsLevel()
	{
		LoadRoom();
		PosScript.SetGlobalString("Friend_Current", "Ada");
		// The first friend gets 240 frames before the check, while the switch to the second friend
		// must show within 3 frames and remove the first friend's meter text.
		Frames(240);
		Assert.NotNull(TextScreen.Find("Ada_Trust_000"));

		PosScript.SetGlobalString("Friend_Current", "Bea");
		Frames(3);
		Assert.NotNull(TextScreen.Find("Bea_Trust_000"));
		Assert.Null(TextScreen.Find("Ada_Trust_000"));
	}

	[Fact]
	public void SynergyFiresTheTagsActionOnceItsItemsArePicked()
	{
		LoadRoom("Synergy");
		// Run waits 42 frames here, and Calls is then cleared so that only the finishing records
		// stay.
		Run("EnterSynergy", 40);
		Assert.Equal(CognitionMode.Synergy, Bar.CurrentCognitionMode);
		Calls.Clear();

		// Key is the second item with the Door tag, next to the Badge that synergy started with.
		Click("KeyIcon");
		ClickButton();

		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
		Assert.Equal(new[] { "Cognition_Finished", "Synergy Door" }, Calls);
	}

	[Fact]
	public void SynergyFallsBackToTheDefaultOrTheErrorAction()
	{
		LoadRoom("Synergy");
		Run("EnterSynergy", 40);
		Calls.Clear();

		// Lamp has no tag, so the expected result is the default action.
		Click("LampIcon");
		ClickButton();
		Assert.Equal(new[] { "Cognition_Finished", "Synergy default" }, Calls);

		Run("EnterSynergy", 40);
		Calls.Clear();
		// The Badge is already the starting item, and picking it again is expected to give the
		// error action.
		Click("BadgeIcon");
		ClickButton();
		Assert.Equal(new[] { "Cognition_Finished", "Synergy error" }, Calls);
	}

	[Fact]
	public void TheMemoryStripSlidesOutInASecondAndEntersTheChosenMemory()
	{
		LoadRoom("Post_Cognition", "Memories");
		// The strip's button sits 130 and 150 units from the cognition button's top left; the one
		// memory slot follows it once the strip is half out.
		float scale = PosUiFitter.GetScaleFactor();
		// With a scale of 2, the strip click goes to x 130*2 + 1 = 261, at y Screen.height - 1 +
		// 300. The slot's x is 131*2 + 1 = 263.
		Vector2 strip = new Vector2(130 * scale + scale / 2, Screen.height - 1 + 150 * scale);
		Vector2 memory = new Vector2(131 * scale + 1, strip.y);

		EngineInput.Click(strip.x, strip.y);
		Frames(10);
		// Ten frames after the strip's button, the slot click records nothing. The same click 11
		// frames later records EnterVision_Lake.
		EngineInput.Click(memory.x, memory.y);
		Frames(1);
		Assert.Empty(Calls);

		Frames(10);
		EngineInput.Click(memory.x, memory.y);
		Frames(1);
		Assert.Equal(new[] { "EnterVision_Lake" }, Calls);
	}

	[Fact]
	public void SequenceEventsEnterCognitionWithoutCancelAndLeaveIt()
	{
		LoadRoom("Post_Cognition");
		// Played as a sequence, cognition is entered without cancel. The exit button then leaves
		// the mode at NoPowerSelected, and only the exit sequence ends it with the cancel records.
		Run("Play Enter Cognition", 60);
		Assert.Equal(CognitionMode.NoPowerSelected, Bar.CurrentCognitionMode);

		ClickExit();
		Assert.Equal(CognitionMode.NoPowerSelected, Bar.CurrentCognitionMode);

		Run("Play Exit Cognition", 60);
		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
		Assert.Equal(new[] { "Cognition_Started", "Effects triggered", "Cognition_Canceled", "Effects canceled" }, Calls);
	}

	[Fact]
	public void WalkingIntoASequenceTriggerCancelsCognitionAndPlaysItsSequence()
	{
		EnterCognition("Post_Cognition");

		// The player is moved straight onto the Doorway. Within 40 frames cognition is expected to
		// be canceled and Corridor_Seen set.
		GameObject.Find("Player").transform.position = GameObject.Find("Doorway").transform.position;
		Frames(40);

		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);
		Assert.Equal(new[] { "Cognition_Canceled", "Effects canceled" }, Calls);
		Assert.True(PosScript.GetGlobalBool("Corridor_Seen"));
	}
}
