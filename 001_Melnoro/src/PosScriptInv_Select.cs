/*
 * Makes the given item the current item by name, then calls SlowDismiss on the inventory window. A
 * null item leaves everything unchanged.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;

[NodePath("Interfaces/Inventory")]
[FriendlyName("Select Item")]
public class PosScriptInv_Select : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In([FriendlyName("Item")] InventoryItem item)
    {
        if (item != null)
        {
            // CurrentItem is set before the manager check, so the selection still holds when the
            // warning is logged and the window is not dismissed.
            PosScript.CurrentItem = item.Name;

            IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
            if (interfaceManager == null)
            {
                Debug.LogWarning("Failed to add item listener. Can't obtain the interface manager.");
            }
            else
            {
                interfaceManager.InventoryWindow.SlowDismiss();
            }
        }
    }
}
