/*
 * Cancels a sequence if it is playing, then raises Triggered in every case. This includes a null
 * sequence, which only logs a warning, and one that is not playing.
 */
using System;
using Melnoro.Sequence;
using UnityEngine;

[NodePath("Interfaces/Sequence")]
[FriendlyName("Cancel Sequence")]
public class PosScriptSeq_Cancel : PosScriptLogic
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
            Debug.LogWarning("Cancel Sequence: null sequence");
        }
        else if (sequence.IsPlaying)
        {
            sequence.Cancel();
        }
        
        if (Triggered != null)
        {
            Triggered(this, null);
        }
    }
}
