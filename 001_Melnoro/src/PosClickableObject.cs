using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui;

/// <summary>
/// A scene object the player can hover and click. Every Update checks availability and hover;
/// a click arrives through PosGuiLayers.ClickUpdate, which the interface manager runs from its
/// OnGUI on a left press over this object and which calls Update again during that press.
/// </summary>
public abstract class PosClickableObject : MonoBehaviour
{
	/// <summary>
	/// True from Entered to Exited: the mouse is over the object and it is available.
	/// </summary>
	private bool isHovered = false;

	public virtual void Update()
	{
		bool isAvailable = IsAvailable();
		ParseIsAvailableCheck(isAvailable);

		// The hover hit test raycasts from the main camera, so without one nothing is hovered.
		// While hovered the cursor manager is told every update, so the object takes the hover
		// back once an interface object has let it go; it refuses while another holds it.
		ICursorManager cursorManager = LogicManager.InterfaceManager.CursorManager;
		bool hover = isAvailable && Camera.main != null && PosGuiLayers.IsMouseHover(gameObject)
			&& cursorManager.NotifyHoverEntered(gameObject, GetType(), GetHoverCursor(), GetHoverText());
		if (hover && !isHovered)
		{
			Entered();
		}
		else if (!hover && isHovered)
		{
			LeaveHover(cursorManager);
		}

		// Event.current is a left press only inside OnGUI, i.e. when ClickUpdate called this for
		// the object it hit.
		if (isAvailable && PosGuiLayers.IsLeftMouseDown(true) && PosGuiLayers.lastClickedObject == gameObject)
		{
			ClickAction();
		}
	}

	/// <summary>
	/// An object switched off or destroyed while hovered gives the hover back.
	/// </summary>
	protected virtual void OnDisable()
	{
		if (isHovered)
		{
			LeaveHover(LogicManager.InterfaceManager.CursorManager);
		}
	}

	private void LeaveHover(ICursorManager cursorManager)
	{
		cursorManager.NotifyHoverExited(gameObject, GetType());
		Exited();
	}

	/// <summary>
	/// Whether the object reacts now; by default always.
	/// </summary>
	protected virtual bool IsAvailable()
	{
		return true;
	}

	/// <summary>
	/// Shows the availability found by this Update (e.g. particles on or off).
	/// </summary>
	protected virtual void ParseIsAvailableCheck(bool isAvailable)
	{
	}

	/// <summary>
	/// The name of the cursor shown while hovered; null keeps the current cursor.
	/// </summary>
	protected virtual string GetHoverCursor()
	{
		return null;
	}

	/// <summary>
	/// The tooltip shown beside the cursor while hovered; null shows none.
	/// </summary>
	protected virtual string GetHoverText()
	{
		return null;
	}

	protected virtual void ClickAction()
	{
	}

	protected virtual void Entered()
	{
		isHovered = true;
	}

	public virtual void Exited()
	{
		isHovered = false;
	}

	/// <summary>
	/// Called on every clickable object when the player picks another language, so texts can be
	/// looked up again.
	/// </summary>
	public virtual void OnLanguageChange()
	{
	}
}
