/*
 * Saves the game under "AutoSave_" followed by the given name through SaveGame.Save, logging
 * first. For example, Name "Cave" gives "AutoSave_Cave".
 */
using UnityEngine;
using Melnoro;

[NodePath("Interfaces/Main Menu")]
[FriendlyName("Named AutoSave")]
public class PosScriptMainMenu_AutoSave_Named : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(string Name)
    {
        Debug.Log("Starting named autosave");

        //make the filename
        string saveFileName = "AutoSave_" + Name;

        //and save
        SaveGame.Save(saveFileName);
    }
}
