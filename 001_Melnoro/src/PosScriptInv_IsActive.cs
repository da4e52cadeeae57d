/*
 * Reports whether a given inventory item is the currently selected one. Each property read
 * compares PosScript.CurrentItem with the stored item's name, so the result follows later
 * selection changes.
 */
using System;
using UnityEngine;
using Melnoro;
using Melnoro.Gameplay;
using Melnoro.LogicManager;

[NodePath("Interfaces/Inventory")]
[FriendlyName("Is Active")]
public class PosScriptInv_IsActive : PosScriptLogic
{
    /// <summary>
    /// Set only by In. Until In runs it is null, which makes IsActive false and IsNotActive true.
    /// </summary>
    InventoryItem invItem;

    [FriendlyName("True")]
    public bool IsActive
    {
        get
        {
            string currentItem = PosScript.CurrentItem;
            return ((currentItem != null)
                && (invItem != null)
                && currentItem.Equals(invItem.Name));
        }
    }

    [FriendlyName("False")]
    public bool IsNotActive
    {
        get
        {
            string currentItem = PosScript.CurrentItem;
            // Exact logical negation of IsActive, so at any moment exactly one of the two
            // properties is true.
            return ((currentItem == null)
                || (invItem == null)
                || !currentItem.Equals(invItem.Name));
        }
    }
    
    public void In([FriendlyName("Item")] InventoryItem item)
    {
        invItem = item;
    }
}
