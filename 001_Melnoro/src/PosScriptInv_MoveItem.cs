/*
 * Moves an item into the inventory bag at Index through the two-argument
 * PosScript.SwitchInventoryBag overload. Out always returns true.
 */
using System;
using Melnoro.Gameplay;

[NodePath("Interfaces/Inventory")]
[FriendlyName("Move Item To Another Bag")]
public class PosScriptInv_MoveItem : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(int Index, InventoryItem Item)
    {
        PosScript.SwitchInventoryBag(Index, Item);
    }
}
