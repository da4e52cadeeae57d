/*
 * Stops a sequence if it is playing, then raises Triggered in every case. A null sequence only
 * logs a warning, and one that is not playing is left alone.
 */
using System;
using Melnoro.Sequence;
using UnityEngine;

[NodePath("Interfaces/Sequence")]
[FriendlyName("Stop Sequence")]
public class PosScriptSeq_Stop : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Immediate
    {
        get
        {
            return true;
        }
    }

    public event EventHandler Triggered;

    public void In([FriendlyName("Sequence")] ISequence sequence)
    {
        if (sequence == null)
        {
            Debug.LogWarning("Stop Sequence: null sequence");
        }
        else if (sequence.IsPlaying)
        {
            sequence.Stop();
        }
        
        if (Triggered != null)
        {
            Triggered(this, null);
        }
    }
}
