/*
 * Sets the active cursor by name through the interface manager's cursor manager, and does nothing
 * when no interface manager is available.
 */
using System;
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using Melnoro.LogicManager;

[NodePath("Interfaces/Cursor")]
[FriendlyName("Set Default Cursor")]
public class PosScriptCursor_SetDefault : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(string CursorName)
    {
        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            try
            {
                // An exception thrown while setting the cursor is logged and swallowed, so it does
                // not reach the caller of In.
                interfaceManager.CursorManager.SetCursor(CursorName);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}
