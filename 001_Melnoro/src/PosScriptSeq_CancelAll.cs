/*
 * Cancels every playing Sequence returned by FindObjectsOfType and leaves the others alone. It
 * then raises Triggered once, even when none were found.
 */
using System;
using UnityEngine;
using Melnoro.Sequence;

[NodePath("Interfaces/Sequence")]
[FriendlyName("Cancel All Sequences")]
public class PosScriptSeq_CancelAll : PosScriptLogic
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

    public void In()
    {
        Sequence[] sequences = FindObjectsOfType<Sequence>();
        foreach(Sequence sequence in sequences)
        {
            if (sequence.IsPlaying)
            {
                sequence.Cancel();
            }
        }

        if (Triggered != null)
        {
            Triggered(this, null);
        }
    }
}
