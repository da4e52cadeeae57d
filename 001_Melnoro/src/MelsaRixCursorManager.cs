/*
 * Keeps one shared cursor manager, made as a GUI layer on first request, and on start sets the
 * pointer, wait and GUI cursors by name.
 */
using UnityEngine;

public class MelsaRixCursorManager : PosUiCursorManager
{
	private static MelsaRixCursorManager cursorManager = null;
	
	public static MelsaRixCursorManager Create()
	{
		if(cursorManager == null)
		{
			cursorManager = PosGuiLayers.CreateGUILayer<MelsaRixCursorManager>("Rue Cursor Manager");
		}
		
		return cursorManager;
	}
	

	public override void Start()
	{
		base.Start();
		ResetCursors();
	}
	

	public override void ResetCursors()
	{
		SetCursor("Pointer");
		SetWaitCursor("PointerWait");
		SetGUICursor("Pointer");
	}
}
