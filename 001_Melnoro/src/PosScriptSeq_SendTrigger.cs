/*
 * Forwards a trigger string to PosGuiLayers.SendTrigger. The Out property always returns true.
 */
using UnityEngine;
using Melnoro.Sequence;

[NodePath("Interfaces/Sequence")]
[FriendlyName("Send Trigger")]
public class PosScriptSeq_SendTrigger : PosScriptLogic
{
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void Trigger(string trigger)
    {
        PosGuiLayers.SendTrigger( trigger );
    }
}
