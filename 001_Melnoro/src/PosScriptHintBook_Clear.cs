/*
 * Clears the hint book at the given index through PosScript.ClearHintBook, and its Out property
 * always returns true.
 */
using UnityEngine;

[NodePath("Interfaces/HintBook")]
[FriendlyName("Clear HintBook")]
public class PosScriptHintBook_Clear : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(int HintBookIndex)
    {
        PosScript.ClearHintBook(HintBookIndex);
    }
}
