/*
 * Takes an inventory item away from the player and clears the selection if that item was selected.
 * It refreshes the inventory window when an interface manager exists.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using Melnoro.Gameplay;
using Melnoro.LogicManager;

[NodePath("Interfaces/Inventory")]
[FriendlyName("Remove Item")]
public class PosScriptInv_RemoveItem : PosScriptLogic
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
        // Only an owned item is demoted to EverOwned. Items in any other status keep it.
        if (item.Status == InventoryItemStatus.Own)
        {
            item.SetStatus(InventoryItemStatus.EverOwned);
        }
        // Selection is matched by name, so the current item is cleared only when its name equals
        // this item's name.
        if ((PosScript.CurrentItem != null) && (item.Name == PosScript.CurrentItem))
        {
            PosScript.CurrentItem = null;
        }
        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            interfaceManager.InventoryWindow.Refresh();
        }
    }
}
