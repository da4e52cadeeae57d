using System.Collections.Generic;
using UnityEngine;
using Melnoro.Gameplay;

namespace Melnoro.Ui.Rue
{
	/// <summary>
	/// The cognition powers: the scripts register an action per object (post-cognition,
	/// pre-cognition, regression), per object trio (projection) or per item tag (synergy); the bar
	/// triggers the one the player picks.
	/// </summary>
	public interface ICognitionBar
	{
		CognitionMode CurrentCognitionMode { get; set; }

		/// <summary>
		/// Enters cognition (after the start flash) in that mode; noCancel hides the exit button.
		/// </summary>
		void Enable(CognitionMode cognitionMode, bool noCancel);

		/// <summary>
		/// Leaves cognition as a cancel.
		/// </summary>
		void Disable();

		/// <summary>
		/// Forgets every registered action.
		/// </summary>
		void Clear();

		void Reset();

		bool IsMouseOver();

		void SetLockedMode(bool lockedMode);

		void SetEffects(IAction triggeredAction, IAction canceledAction);

		void RemoveEffects();

		void SetPostCognitionAction(GameObject gameObject, IAction action);

		void RemovePostCognitionAction(GameObject gameObject);

		bool HasPostCognitionAction(GameObject gameObject);

		void SetPreCognitionAction(GameObject gameObject, IAction action);

		void RemovePreCognitionAction(GameObject gameObject);

		bool HasPreCognitionAction(GameObject gameObject);

		void SetDefaultProjectionAction(IAction action);

		void RemoveDefaultProjectionAction();

		void SetProjectionAction(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3, IAction action);

		void RemoveProjectionAction(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3);

		bool HasProjectionAction();

		void SetRegressionActions(GameObject gameObject, IAction triggered, IAction error, IAction finished);

		void RemoveRegressionActions(GameObject gameObject);

		bool HasRegressionAction(GameObject gameObject);

		/// <summary>
		/// The script reports the outcome of the stage-two regression puzzle.
		/// </summary>
		void RegressionPassed(bool passed);

		bool IsStageTwoRegression();

		void SetDefaultSynergyAction(IAction action);

		void RemoveDefaultSynergyAction();

		void SetSynergyErrorAction(IAction action);

		void TagSynergyItem(string tag, InventoryItem item);

		void SetSynergyAction(string tag, int requiredTotal, IAction action);

		void ToggleSynergyAction(string tag, bool enable);

		bool HasSynergyAction();

		bool HasSynergyAction(string invItem);

		bool IsSynergyDone();

		Texture2D GetSynergyImage(List<string> items, List<Texture2D> noiseImages);

		Rect DrawSynergyImage(Texture2D synergyImage);
	}
}
