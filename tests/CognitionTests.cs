// Cognition powers: the cognition bar (MelsaRixCognitionBar through ICognitionBar), the listener
// components and nodes of CognitionScripts.cs and EvdaZoCognition_*.cs, driven by a diagram in a
// scene as the game builds them, with clicks queued through EngineInput.
using System.Collections.Generic;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Script;
using Melnoro.Ui.Rue;
using UnityEngine;
using Xunit;

namespace Melnoro.Script.Generated
{
	/// <summary>
	/// The test room's diagram: subroutines and effects, a post-cognition action on the clock, a
	/// projection trio and default, regression on the desk with the drawer as its stage-two
	/// object, and a synergy tag on two items. Every action writes its name to Calls.
	/// </summary>
	public class Diagram_c06a1710c06a1710c06a1710c06a1710 : Context
	{
		public const string Uuid = "c06a1710c06a1710c06a1710c06a1710";

		public static readonly List<string> Calls = new List<string>();

		public Diagram_c06a1710c06a1710c06a1710c06a1710()
		{
			DeclareItem("Badge");
			DeclareItem("Key");
		}

		protected override void Wire()
		{
			PosScriptEvent_Loaded loaded = Node<PosScriptEvent_Loaded>();
			foreach (string name in new[] { "Cognition_Started", "Cognition_Finished", "Cognition_Canceled" })
			{
				PosScriptSubroutine_Add subroutine = Node<PosScriptSubroutine_Add>();
				subroutine.Triggered += Record(name);
				loaded.Out += Link(() => subroutine.In(name));
			}

			PosScriptCognition_SetEffects effects = Node<PosScriptCognition_SetEffects>();
			effects.Triggered += Record("Effects triggered");
			effects.Canceled += Record("Effects canceled");
			loaded.Out += Link(() => effects.In());

			Bind<PosScriptCognition_PostCognitionListener>("Clock");
			PosScriptCognition_SetPostCognition clock = Node<PosScriptCognition_SetPostCognition>();
			clock.Triggered += Record("Post-cognition Clock");
			loaded.Out += Link(() => clock.In(GameObject.Find("Clock")));

			Bind<PosScriptCognition_ProjectionListener>("Letter");
			Bind<PosScriptCognition_ProjectionListener>("Photo");
			Bind<PosScriptCognition_ProjectionListener>("Vase");
			Bind<PosScriptCognition_ProjectionListener>("Clock");
			EvdaZoCognition_SetProjection trio = Node<EvdaZoCognition_SetProjection>();
			trio.Triggered += Record("Projection Letter Photo Vase");
			loaded.Out += Link(() => trio.In(GameObject.Find("Letter"), GameObject.Find("Photo"), GameObject.Find("Vase")));
			PosScriptCognition_SetDefaultProjectionAction projectionDefault = Node<PosScriptCognition_SetDefaultProjectionAction>();
			projectionDefault.Triggered += Record("Projection default");
			loaded.Out += Link(() => projectionDefault.In());

			Bind<PosScriptCognition_RegressionListener>("Desk");
			EvdaZoCognition_SetRegression desk = Node<EvdaZoCognition_SetRegression>();
			desk.Triggered += Record("Regression triggered");
			desk.Error += Record("Regression error");
			desk.Finished += Record("Regression finished");
			loaded.Out += Link(() => desk.In(GameObject.Find("Desk")));
			PosScriptCognition_HoverRegressionObject drawer = Bind<PosScriptCognition_HoverRegressionObject>("Drawer");
			PosScriptCognition_NotifyRegression passed = Node<PosScriptCognition_NotifyRegression>();
			drawer.Out += Link(() => passed.True());
		}

		private static System.EventHandler Record(string call)
		{
			return Link(() => Calls.Add(call));
		}
	}
}

public class CognitionTests : GameRun
{
	private static List<string> Calls
	{
		get { return Melnoro.Script.Generated.Diagram_c06a1710c06a1710c06a1710c06a1710.Calls; }
	}

	private static ICognitionBar Bar
	{
		get { return ((IRueInterfaceManager)LogicManager.InterfaceManager).CognitionBar; }
	}

	/// <summary>
	/// Loads the test room the way a level loads: the scene's PosScript runs the diagram once the
	/// interface manager releases it. Engine.Reset destroys the manager an earlier test made while
	/// LogicManager keeps it, so a dead one is made again by the game's own factory.
	/// </summary>
	private static void LoadRoom(params string[] unlocked)
	{
		Melnoro.Config.GameSetup.Create();
		if ((LogicManager.InterfaceManager as Object) == null)
		{
			LogicManager.InterfaceManager = Melnoro.Ui.Rue.InterfaceManager.Create();
		}
		foreach (string power in new[] { "Post_Cognition", "Pre_Cognition", "Projection", "Regression", "Synergy", "Memories" })
		{
			PosScript.SetGlobalBool("Unlocked_" + power, System.Array.IndexOf(unlocked, power) >= 0);
		}
		PosGuiLayers.SpecialSelectionMode = false;
		Calls.Clear();
		Engine.RegisterScene("CognitionRoom", () => Object.Instantiate(Resources.Load("Cognition/CognitionRoom")));
		Engine.LoadFirstScene("CognitionRoom");
		Frames(5);
	}

	/// <summary>
	/// The button's hotspot is (92, 180) from the top of the button image, which sits on the
	/// bottom edge of the screen; the placeholder image is 1 px high.
	/// </summary>
	private static void ClickButton()
	{
		EngineInput.Click(92, Screen.height - 1 + 180);
		Frames(40);
	}

	private static void ClickExit()
	{
		EngineInput.Click(173, Screen.height - 1 + 189);
		Frames(40);
	}

	private static void ClickObject(string name)
	{
		Vector3 viewport = Camera.main.WorldToViewportPoint(GameObject.Find(name).transform.position);
		EngineInput.Click(viewport.x * Screen.width, (1 - viewport.y) * Screen.height);
		Frames(2);
	}

	[Fact]
	public void EnteringCognitionFlashesSwitchesTheModeAndCallsCognitionStarted()
	{
		LoadRoom("Post_Cognition");
		Assert.Equal(CognitionMode.None, Bar.CurrentCognitionMode);

		ClickButton();

		Assert.Equal(CognitionMode.NoPowerSelected, Bar.CurrentCognitionMode);
		Assert.Equal(new[] { "Cognition_Started", "Effects triggered" }, Calls);
		Assert.True(Camera.main.GetComponent<DesaturateEffect>().enabled);
	}
}
