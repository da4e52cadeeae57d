/*
 * Branches on PosScript.LoadedFromSave. It raises True when the game was loaded from a save and
 * False otherwise, and skips an event that has no subscribers.
 */
using System;
using UnityEngine;

[NodePath("Events")]
[FriendlyName("Loaded From Save")]
public class PosScriptEvent_LoadCheck : PosScriptLogic
{
    public event EventHandler False;

    public event EventHandler True;

    public void In()
    {
        if (PosScript.LoadedFromSave)
        {
            if (this.True != null)
            {
                this.True(this, null);
            }
        }
        else if (this.False != null)
        {
            this.False(this, null);
        }
    }
}
