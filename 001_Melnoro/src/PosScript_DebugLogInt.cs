/*
 * Writes the integer value to the Unity console through Debug.Log. Out always returns true.
 */
using UnityEngine;

[NodePath("Debug")]
[FriendlyName("Log Debug Integer")]
public class PosScript_DebugLogInt : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void Log(int Value)
    {
        Debug.Log(Value);
    }
}
