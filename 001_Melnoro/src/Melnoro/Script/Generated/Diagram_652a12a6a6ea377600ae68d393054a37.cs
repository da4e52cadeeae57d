namespace Melnoro.Script.Generated
{
	/// <summary>
	/// The first scene's diagram, "Start": when the script is loaded it launches the main menu
	/// with the level a new game starts in.
	/// </summary>
	public class Diagram_652a12a6a6ea377600ae68d393054a37 : Context
	{
		/// <summary>
		/// PosUUID.UuidToString(PosUUID.UuidFromString("Start")): the VisualScriptUuid of the first
		/// scene's PosScript.
		/// </summary>
		public const string Uuid = "652a12a6a6ea377600ae68d393054a37";

		public const string StartLevelName = "Start Level Name";

		public Diagram_652a12a6a6ea377600ae68d393054a37()
		{
			Declare<string>(StartLevelName, "FBIStation_MainStation", false);
		}

		protected override void Wire()
		{
			PosScriptEvent_Loaded loadingScript = Node<PosScriptEvent_Loaded>();
			PosScriptMainMenu_Show launchMainMenu = Node<PosScriptMainMenu_Show>();

			loadingScript.Out += Link(() => launchMainMenu.In(Get<string>(StartLevelName)));
		}
	}
}
