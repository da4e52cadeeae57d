/*
 * Plays a sequence and raises After from the callback handed to Play. A null sequence logs a
 * warning and raises After at once, so the graph still continues.
 */
using System;
using Melnoro.Sequence;
using UnityEngine;

[NodePath("Interfaces/Sequence")]
[FriendlyName("Play Sequence")]
public class PosScriptSeq_Play : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Immediate
    {
        get
        {
            return true;
        }
    }

    public event EventHandler After;

    public void In([FriendlyName("Sequence")] ISequence sequence)
    {
        if (sequence == null)
        {
            Debug.LogWarning("Play Sequence: null sequence");
            if (After != null)
            {
                After(this, null);
            }
        }
        else
        {
            // The anonymous method reads this.After when it is invoked, not when Play is called,
            // so subscribers present at that time receive it.
            sequence.Play(
                delegate(object sender, EventArgs args)
                {
                    if (After != null)
                    {
                        After(this, null);
                    }
                });
        }
    }
}
