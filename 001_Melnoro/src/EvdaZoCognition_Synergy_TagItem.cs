/*
 * Registers an inventory item under a synergy tag on the cognition bar when In runs. Out is always
 * true; when the Rue interface manager is missing, the item is not tagged and only a warning is
 * logged.
 */
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using Melnoro.Gameplay;

[NodePath("Interfaces/Cognition/Synergy")]
[FriendlyName("Tag Synergy Item")]
public class EvdaZoCognition_Synergy_TagItem : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(InventoryItem Item, [FriendlyName("Synergy Tag")] string Tag)
    {
        IRueInterfaceManager interfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfaceManager == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        interfaceManager.CognitionBar.TagSynergyItem(Tag, Item);
    }
}
