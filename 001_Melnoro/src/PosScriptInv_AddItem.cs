/*
 * Gives the player an inventory item by setting its status to Own. It then selects the item when
 * the interface manager asks for it and refreshes the inventory window.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using Melnoro.Gameplay;
using Melnoro.LogicManager;

[NodePath("Interfaces/Inventory")]
[FriendlyName("Add Item")]
public class PosScriptInv_AddItem : PosScriptLogic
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
        // The status changes before the manager check, so the item is owned even when no interface
        // manager exists and nothing is selected or refreshed.
        item.SetStatus(InventoryItemStatus.Own);
        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            if (interfaceManager.AutoSelectNewInventory())
            {
                PosScript.CurrentItem = item.Name;
            }
            interfaceManager.InventoryWindow.Refresh();
        }
    }
}
