using System;
using UnityEngine;
using Melnoro;

[NodePath("Interfaces/Main Menu")]
[FriendlyName("AutoSave")]
public class PosScriptMainMenu_AutoSave : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(int Index)
    {
        Debug.Log("Starting autosave");

        //make the filename
        string saveFileName = "AutoSave";

        //if we are not saving the first node, add the index to the back
        if (Index > 0)
        {
            // The name gets the index plus one, so Index 2 saves to "AutoSave3". Index 0, or any
            // negative index, saves to plain "AutoSave".
            int saveIndex = Index + 1;
            saveFileName += saveIndex;
        }

        //and save
        SaveGame.Save(saveFileName);
    }
}
