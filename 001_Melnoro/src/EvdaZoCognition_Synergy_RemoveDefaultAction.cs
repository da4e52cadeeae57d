/*
 * Removes the default synergy action from the cognition bar when In runs. Out is always true, so
 * the node continues even when the interface manager is missing and only a warning is logged.
 */
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;

[NodePath("Interfaces/Cognition/Synergy")]
[FriendlyName("Remove Default Synergy Action")]
public class EvdaZoCognition_Synergy_RemoveDefaultAction : PosScriptLogic
{
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In()
    {
        IRueInterfaceManager interfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfaceManager == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        interfaceManager.CognitionBar.RemoveDefaultSynergyAction();
    }
}
