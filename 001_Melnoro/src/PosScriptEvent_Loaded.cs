using System;
using System.IO;
using UnityEngine;

[NodePath("Events")]
[FriendlyName("Loading Script", "Fires a event when this script is loaded.")]
public class PosScriptEvent_Loaded : PosScriptLogic
{
    public event EventHandler Out;

    public override void Loaded()
    {
        // GameSetup.Create runs before Out is raised, so Out subscribers only run after that setup
        // call has returned.
        Melnoro.Config.GameSetup.Create();

        if (this.Out != null)
        {
            this.Out(this, null);
        }
    }
}
