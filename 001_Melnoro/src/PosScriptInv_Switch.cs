/*
 * Switches the active inventory bag to Index through PosScript.SwitchInventoryBag. Out always
 * returns true.
 */
using System;
using UnityEngine; 

[NodePath("Interfaces/Inventory")]
[FriendlyName("Switch Inventory Bag")]
public class PosScriptInv_Switch : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(int Index)
    {
        PosScript.SwitchInventoryBag(Index);
    }
}
