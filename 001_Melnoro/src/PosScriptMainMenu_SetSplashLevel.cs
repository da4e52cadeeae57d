/*
 * Passes the splash level name to the main menu's SetSplashLevel without checking it. The call is
 * skipped when no interface manager is available.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using Melnoro.LogicManager;

[NodePath("Interfaces/Main Menu")]
[FriendlyName("Set Splash Level")]
public class PosScriptMainMenu_SetSplashLevel : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(string SplashLevelName)
    {
        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            interfaceManager.MainMenu.SetSplashLevel(SplashLevelName);
        }
    }
}
