/*
 * Shows the main menu with true as the first argument, and passes a start level only when one is
 * given. Nothing happens without an interface manager.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using Melnoro.LogicManager;

[NodePath("Interfaces/Main Menu")]
[FriendlyName("Launch Main Menu")]
public class PosScriptMainMenu_Show : PosScriptLogic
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
            // A null or empty name selects the one-argument Show overload, so null and "" behave
            // the same.
            if ( ( StartLevelName != null ) && (StartLevelName != string.Empty) )
            {
                interfaceManager.MainMenu.Show( true, StartLevelName );
            }
            else
            {
                interfaceManager.MainMenu.Show( true );
            }
        }
    }
}
