/*
 * Dismisses the inventory window through the interface manager and does nothing when no interface
 * manager is available. Out always returns true.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using Melnoro.LogicManager;

[NodePath("Interfaces/Inventory")]
[FriendlyName("Dismiss Inventory")]
public class PosScriptInv_Dismiss : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In()
    {
        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            interfaceManager.InventoryWindow.Dismiss();
        }
    }
}
