using System;
using UnityEngine;
using Melnoro;
using Melnoro.LogicManager;

[NodePath("Interfaces/Main Menu")]
[FriendlyName("AutoLoad")]
public class PosScriptMainMenu_AutoLoad : PosScriptLogic
{
    /// <summary>
    /// Index is zero-based but the autosave name lookup is one-based, so Index 0 asks for save 1.
    /// </summary>
    public void In(int Index)
    {
        //get the name of the autosave
        string saveName = SaveGame.GetAutoSaveName(Index+1);

        //if we got a name, then load the file
        if ( ( saveName != null ) && ( LogicManager.InterfaceManager != null ) )
        {
            // Nothing happens if no save name is found or there is no interface manager. This node
            // has no output socket.
            LogicManager.InterfaceManager.MainMenu.Load(saveName);
        }
    }
}
