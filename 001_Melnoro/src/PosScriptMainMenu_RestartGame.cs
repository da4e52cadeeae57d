/*
 * Asks the main menu to restart the game. The node has no output, and nothing happens without an
 * interface manager.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using Melnoro.LogicManager;

[NodePath("Interfaces/Main Menu")]
[FriendlyName("Restart Game")]
public class PosScriptMainMenu_RestartGame : PosScriptLogic
{
    public void In()
    {
        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            interfaceManager.MainMenu.RestartGame();
        }
    }
}
