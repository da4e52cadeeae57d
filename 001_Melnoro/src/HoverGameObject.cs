using UnityEngine;
using Melnoro.LogicManager;

/// <summary>
/// A plain hotspot that DynamicLoadEvent puts on a loaded object: hovering shows the hotspot's
/// text and cursor, a click calls its subroutine, as SubroutineTrigger does.
/// </summary>
public class HoverGameObject : PosClickableObject
{
	public string HotspotKey;
	public string SubroutineName;
	public string HoverCursor = "Pointer";

	/// <summary>
	/// Not available while the game is busy (e.g. a cutscene runs).
	/// </summary>
	public bool HideOnBusy;

	protected override bool IsAvailable()
	{
		return !(HideOnBusy && PosGuiLayers.IsBusy);
	}

	protected override string GetHoverCursor()
	{
		return HoverCursor;
	}

	/// <summary>
	/// The translated text of the hotspot key, or of its numbered variant.
	/// </summary>
	protected override string GetHoverText()
	{
		return PosScript.GetHoverText(HotspotKey);
	}

	/// <summary>
	/// The call has no return action.
	/// </summary>
	protected override void ClickAction()
	{
		LogicManager.InterfaceManager.CallSubroutine(SubroutineName, null);
	}
}
