/*
 * Passes the start level name to the main menu's SetStartLevel without checking it. The call is
 * skipped when no interface manager is available.
 */
using UnityEngine;
using Melnoro;
using Melnoro.LogicManager;
using Melnoro.Ui;

[NodePath("Interfaces/Main Menu")]
[FriendlyName("Set Start Level")]
public class PosScriptMainMenu_SetStartLevel : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(string StartLevelName)
    {
        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            interfaceManager.MainMenu.SetStartLevel(StartLevelName);
        }
    }
}
