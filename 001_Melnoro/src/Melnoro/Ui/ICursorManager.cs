using UnityEngine;

namespace Melnoro.Ui
{
	/// <summary>
	/// Draws the cursor and arbitrates the hover between interface layers and scene objects.
	/// </summary>
	public interface ICursorManager
	{
		/// <summary>
		/// The cursor with that name, or null.
		/// </summary>
		ICursor FindCursor(string cursorName);

		void SetCursor(string cursorName);

		/// <summary>
		/// An interface layer reports the mouse over it; true when it holds the hover.
		/// </summary>
		bool NotifyHoverGUIEntered(GameObject gameObject);

		bool NotifyHoverGUIEntered(GameObject gameObject, bool isMenuBar);

		void NotifyHoverGUIExited(GameObject gameObject);

		/// <summary>
		/// The hovering layer is over something clickable (hot cursor), optionally with a text.
		/// </summary>
		void EnableHoverGUIFlag(GameObject gameObject);

		void EnableHoverGUIFlag(GameObject gameObject, string hoverText);

		/// <summary>
		/// A scene object (one listener type of it) reports the mouse over it, with the cursor and
		/// tooltip to show; true when it holds the hover, false while another object holds it.
		/// </summary>
		bool NotifyHoverEntered(GameObject gameObject, System.Type listenerType, string cursorName, string hoverText);

		void NotifyHoverExited(GameObject gameObject, System.Type listenerType);

		/// <summary>
		/// True while an interface layer holds the hover.
		/// </summary>
		bool IsGUIOpen();

		/// <summary>
		/// The action type of the named cursor.
		/// </summary>
		string GetActionType(string action);
	}
}
