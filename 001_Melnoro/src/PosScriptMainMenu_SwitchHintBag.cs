/*
 * Switches to the hint book at Index through PosScript.SwitchHintBag. Out always returns true.
 */
using System;
using UnityEngine;
using Melnoro;

[NodePath("Interfaces/Main Menu")]
[FriendlyName("Switch Hint Book")]
public class PosScriptMainMenu_SwitchHintBag : PosScriptLogic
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
        PosScript.SwitchHintBag(Index);
    }
}
