/*
 * Stores the inverse of SaveEnabled in PosGuiLayers.IsSavingDisabled, so passing true clears the
 * flag and false sets it.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Ui;

[NodePath("Interfaces/Main Menu")]
[FriendlyName("Set Save Enabled")]
public class PosScriptMainMenu_SetSaveEnabled : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(bool SaveEnabled)
    {
        PosGuiLayers.IsSavingDisabled = !SaveEnabled;
    }
}
