/*
 * Compares the bag index from PosScript.GetCurrentInventoryBag with Index. It raises True on an
 * exact match and False otherwise, skipping an event with no subscribers.
 */
using System;
using UnityEngine;

[NodePath("Interfaces/Inventory")]
[FriendlyName("Check Inventory Bag")]
public class PosScriptInv_Check : PosScriptLogic
{
    public event EventHandler True;

    public event EventHandler False;

    public void In(int Index)
    {
        if (PosScript.GetCurrentInventoryBag() == Index)
        {
            if (True != null)
            {
                True(this, null);
            }
        }
        else
        {
            if (False != null)
            {
                False(this, null);
            }
        }
    }
}
