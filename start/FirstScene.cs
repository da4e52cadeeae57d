// The first scene of the game, as the engine would load it: engine scenes are not written, so the
// start builds its one scene here. It holds the scene's PosScript, whose diagram is the start
// diagram, and the game's own start component.
using Melnoro.Script.Generated;
using UnityEngine;

static class FirstScene
{
	public const string Name = "Start";

	public static void Register()
	{
		Engine.RegisterScene(Name, Build);
	}

	/// <summary>Like a scene load: the fields are set before the objects wake.</summary>
	public static void Build()
	{
		var script = new GameObject("PosScript");
		script.SetActive(false);
		PosScript posScript = script.AddComponent<PosScript>();
		posScript.VisualScriptName = Name;
		posScript.VisualScriptUuid = Diagram_652a12a6a6ea377600ae68d393054a37.Uuid;
		script.AddComponent<PosStartup>();
		script.SetActive(true);
	}
}
