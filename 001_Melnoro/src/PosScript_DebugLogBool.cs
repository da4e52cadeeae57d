/*
 * Writes the bool value to the Unity console through Debug.Log. Out always returns true.
 */
using UnityEngine;

[NodePath("Debug")]
[FriendlyName("Log Debug Bool")]
public class PosScript_DebugLogBool : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void Log(bool Value)
    {
        Debug.Log(Value);
    }
}
