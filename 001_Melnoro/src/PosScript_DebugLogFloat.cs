/*
 * Writes the float value to the Unity console through Debug.Log. Out always returns true.
 */
using UnityEngine;

[NodePath("Debug")]
[FriendlyName("Log Debug Float")]
public class PosScript_DebugLogFloat : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void Log(float Value)
    {
        Debug.Log(Value);
    }
}
