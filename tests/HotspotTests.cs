// Hover and clicks: a small scene (camera, a HoverGameObject door, a statue bound to a diagram's
// Mouse Hovering node) driven through the player loop with queued mouse input.
using System.Collections.Generic;
using System.Linq;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Script;
using Melnoro.Ui;
using Melnoro.Ui.Rue;
using UnityEngine;
using Xunit;

namespace Melnoro.Script.Generated
{
	/// <summary>
	/// The test room's diagram: the statue's Mouse Hovering node fires Out on a click.
	/// </summary>
	public class Diagram_686f7473706f74726f6f6d0000000000 : Context
	{
		public const string Uuid = "686f7473706f74726f6f6d0000000000";

		protected override void Wire()
		{
			PosScriptEvent_HoverGameObject statue = Bind<PosScriptEvent_HoverGameObject>("Statue");
			statue.Out += Link(() => HotspotTests.Fired.Add("Statue Out"));
		}
	}
}

public class HotspotTests : GameRun
{
	public static readonly List<string> Fired = new List<string>();

	/// <summary>Screen centre: the door; the statue lies above and to its right.</summary>
	static readonly Vector2 door = new Vector2(960f, 540f);
	static Vector2 statue;
	static readonly Vector2 nothing = new Vector2(200f, 200f);

	IRueInterfaceManager manager;

	public HotspotTests()
	{
		Fired.Clear();
		// The game's interface manager, as the game's Setup makes it before any level loads.
		Melnoro.Config.GameSetup.Create();
		manager = (IRueInterfaceManager)LogicManager.InterfaceManager;
		Engine.RegisterScene("HotspotRoom", BuildRoom);
		Engine.LoadFirstScene("HotspotRoom");
		Frames(5);
		// The subroutine a diagram of the room would add.
		manager.AddSubroutine("Door_Open", new Choice("Door_Open"));
		// The hover hit test is cached by real time, which each test starts again from zero; a
		// click tests at once and restarts that cache.
		Click(nothing);
	}

	static void BuildRoom()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0f, 0f, -10f);

		GameObject doorObject = new GameObject("Door");
		doorObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		HoverGameObject hover = doorObject.AddComponent<HoverGameObject>();
		hover.HotspotKey = "GUI_MainMenu_Coming_Soon";
		hover.SubroutineName = "Door_Open";
		hover.HoverCursor = "Hotspot";
		hover.HideOnBusy = true;

		GameObject statueObject = new GameObject("Statue");
		statueObject.transform.position = new Vector3(5f, 2f, 0f);
		statueObject.AddComponent<BoxCollider>();
		Vector3 v = camera.GetComponent<Camera>().WorldToViewportPoint(statueObject.transform.position);
		statue = new Vector2(v.x * Screen.width, (1f - v.y) * Screen.height);

		AddSceneScript("HotspotRoom", Melnoro.Script.Generated.Diagram_686f7473706f74726f6f6d0000000000.Uuid);
	}

	static void Click(Vector2 at)
	{
		EngineInput.Click(at.x, at.y);
		Frames(2);
	}

	static TextScreen.Item Drawn(string texture)
	{
		return TextScreen.Items.FirstOrDefault(i => i.Texture == texture);
	}

	class Choice : IAction
	{
		public Choice(string name) : this(name, name) { }
		public Choice(string name, string scriptName) { Name = name; ScriptName = scriptName; }
		public string Name { get; private set; }
		public string ScriptName { get; private set; }
		public void Trigger() { Fired.Add(Name); }
	}

	[Fact]
	public void HoveringTheDoorShowsItsCursorAndTooltipAndLeavingRestoresThem()
	{
		EngineInput.MoveMouse(door.x, door.y);
		Frames(2);
		Assert.NotNull(Drawn("Hotspot"));
		Assert.NotNull(TextScreen.Find("Coming soon"));

		EngineInput.MoveMouse(nothing.x, nothing.y);
		Frames(2);
		Assert.Null(Drawn("Hotspot"));
		Assert.Null(TextScreen.Find("Coming soon"));

		// A hovered door switched off gives the hover back as well.
		EngineInput.MoveMouse(door.x, door.y);
		Frames(2);
		GameObject.Find("Door").SetActive(false);
		Frames(1);
		Assert.Null(TextScreen.Find("Coming soon"));
	}

	[Fact]
	public void ClickingTheDoorCallsItsSubroutineAndClickingTheStatueFiresTheNodesOut()
	{
		Click(door);
		Assert.Equal(new[] { "Door_Open" }, Fired);

		Click(statue);
		Click(nothing);
		Assert.Equal(new[] { "Door_Open", "Statue Out" }, Fired);

		// The door hides while a busy sequence runs.
		PosGuiLayers.IncrementBusySequenceCounter();
		Click(door);
		Assert.Equal(new[] { "Door_Open", "Statue Out" }, Fired);
	}

	[Fact]
	public void TheTopicWindowShowsItsChoicesAtTheClickAndTriggersTheClickedOne()
	{
		Click(statue);
		ITopicWindow topics = manager.TopicWindow;
		topics.ClearTopics(true, 0, true);
		topics.AddAndShowTopic(new Choice("Ask about the map"), false, false, 0);
		topics.AddAndShowTopic(new Choice("Goodbye"), false, true, 0);
		Frames(1);

		TextScreen.Item ask = TextScreen.Find("Ask about the map");
		Assert.NotNull(ask);
		Assert.NotNull(TextScreen.Find("Goodbye"));
		Assert.InRange(ask.Rect.y, statue.y, statue.y + 60f);
		Assert.InRange(statue.x, ask.Rect.xMin, ask.Rect.xMax);

		Click("Goodbye");
		Assert.Equal(new[] { "Statue Out", "Goodbye" }, Fired);
		Assert.Null(TextScreen.Find("Ask about the map"));
	}

	[Fact]
	public void TheActionWheelShowsItsActionsAtTheClickAndTriggersTheChosenOne()
	{
		Click(statue);
		IActionWheel wheel = manager.ActionWheel;
		wheel.Display(false);
		wheel.AddAction(new Choice("Talk"));
		// Push has no type in the cursors file; it borrows Talk's icon.
		wheel.AddAction(new Choice("Push", "Talk"));
		wheel.AddAction(new Choice("Look"));
		Frames(20);

		// Passive first, then Active, then the rest, left to right around the click.
		TextScreen.Item[] icons = TextScreen.Items.Where(i => i.Texture == "main_int_iPad_Look" || i.Texture == "main_int_iPad_Talk")
			.OrderBy(i => i.Center.x).ToArray();
		Assert.Equal(new[] { "main_int_iPad_Look", "main_int_iPad_Talk", "main_int_iPad_Talk" }, icons.Select(i => i.Texture));
		// The middle icon sits straight above the click.
		Assert.InRange(icons[1].Center.x, statue.x - 1f, statue.x + 1f);
		Assert.InRange(icons[1].Center.y, statue.y - 200f, statue.y);

		Click(icons[2].Center);
		Assert.Equal(new[] { "Statue Out", "Push" }, Fired);
		Assert.False(wheel.Visible);
	}

	[Fact]
	public void ClicksOverAnOpenScreenDoNotReachTheScene()
	{
		ITopicWindow topics = manager.TopicWindow;
		topics.ClearTopics(false, 0, false);
		topics.AddAndShowTopic(new Choice("Leave"), false, false, 0);
		Frames(1);

		// The window lies over the door.
		EngineInput.MoveMouse(door.x, door.y);
		Frames(2);
		Assert.Null(TextScreen.Find("Coming soon"));

		Click(statue);
		Assert.Empty(Fired);
		Click("Leave");
		Assert.Equal(new[] { "Leave" }, Fired);

		Click(statue);
		Assert.Equal(new[] { "Leave", "Statue Out" }, Fired);
	}

	[Fact]
	public void TopicsAddedInTheFrameTheWindowIsCreatedAreShown()
	{
		Object.DestroyImmediate(((Component)manager.TopicWindow).gameObject);
		ITopicWindow topics = PosUiTopicWindow.Create();
		topics.ClearTopics(false, 0, false);
		topics.AddAndShowTopic(new Choice("Leave"), false, false, 0);
		Frames(1);

		Assert.NotNull(TextScreen.Find("Leave"));
	}
}
