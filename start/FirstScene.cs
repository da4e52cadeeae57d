// The first scene of the game, as the engine would load it: engine scenes are not written, so the
// start builds its one scene here.
using UnityEngine;

static class FirstScene
{
	public const string Name = "Start";

	public static void Register()
	{
		Engine.RegisterScene(Name, () => { });
	}
}
