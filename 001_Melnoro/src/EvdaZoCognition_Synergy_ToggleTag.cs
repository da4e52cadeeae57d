/*
 * Switches the synergy action for a tag on or off on the cognition bar, as Enable says. Out is
 * always true; without the Rue interface manager nothing changes beyond a logged warning.
 */
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using Melnoro.Gameplay;

[NodePath("Interfaces/Cognition/Synergy")]
[FriendlyName("Toggle Synergy Tag")]
public class EvdaZoCognition_Synergy_ToggleTag : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(bool Enable, [FriendlyName("Synergy Tag")] string Tag)
    {
        IRueInterfaceManager interfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfaceManager == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        interfaceManager.CognitionBar.ToggleSynergyAction(Tag, Enable);
    }
}
