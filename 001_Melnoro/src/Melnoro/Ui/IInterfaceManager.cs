using System;
using UnityEngine;
using Melnoro.Gameplay;

namespace Melnoro.Ui
{
	/// <summary>
	/// The game's interface: its elements, the script subroutines and the services the events and
	/// script nodes reach through LogicManager.InterfaceManager.
	/// </summary>
	public interface IInterfaceManager
	{
		IMainMenu MainMenu { get; }

		IMenuBar MenuBar { get; }

		ICursorManager CursorManager { get; }

		ICaption Caption { get; }

		IInventoryWindow InventoryWindow { get; }

		ITopicWindow TopicWindow { get; }

		IScreenFader ScreenFader { get; }

		ICustomSaveElements CustomSaveElements { get; }

		/// <summary>
		/// Behind the static PosUiFitter.
		/// </summary>
		IFitter Fitter { get; }

		/// <summary>
		/// Stores the body of a subroutine under its name, replacing an earlier one.
		/// </summary>
		void AddSubroutine(string name, IAction subroutine);

		/// <summary>
		/// Triggers the named body, then returnAction; returnAction is triggered also when no body
		/// has that name.
		/// </summary>
		void CallSubroutine(string name, IAction returnAction);

		void ClearSubroutines();

		/// <summary>
		/// Calls check on each click on the screen, until it returns true; the caller destroys the
		/// returned object when it no longer listens.
		/// </summary>
		GameObject AddEventListener(Func<bool> check);

		/// <summary>
		/// Where the speaker of a subtitle line stands.
		/// </summary>
		void AddLineIDPos(string lineID, InteractionProperties properties);

		void RemoveLineIDPos(string lineID);

		/// <summary>
		/// Fast-forwards game time while an event is skipped.
		/// </summary>
		void SetFastTimeScale();

		void SetNormalTimeScale();

		/// <summary>
		/// The log lines written since the interface started, for a bug report.
		/// </summary>
		string GetLog();

		/// <summary>
		/// Scales the custom start and goal positions of a camera gate move.
		/// </summary>
		Vector3 GetCameraGateMultiplier();

		/// <summary>
		/// Whether a newly added inventory item becomes the current item.
		/// </summary>
		bool AutoSelectNewInventory();

		/// <summary>
		/// Called by a scene's PosScript as it wakes: prepares the data of its diagram and lets it
		/// run.
		/// </summary>
		void LoadDataMaps(string diagram);

		void NotifyOnNewHint(HintPage hintPage);

		void Reset();

		/// <summary>
		/// Called once the global script variables are ready.
		/// </summary>
		void PostGlobalVariableStuff();
	}
}
