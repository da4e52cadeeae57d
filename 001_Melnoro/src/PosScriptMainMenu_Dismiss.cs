/*
 * Dismisses the main menu through the interface manager. When no interface manager is available
 * the call is skipped, and Out still returns true.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using Melnoro.LogicManager;

[NodePath("Interfaces/Main Menu")]
[FriendlyName("Dismiss Main Menu")]
public class PosScriptMainMenu_Dismiss : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In()
    {
        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            interfaceManager.MainMenu.Dismiss();
        }
    }
}
