/*
 * Closes the image displayer through ImageDisplayer.CloseImageDisplayer, and its Out property
 * returns true unconditionally.
 */
using UnityEngine;

[NodePath("Interfaces/ImageDisplayer")]
[FriendlyName("Close Image Displayer")]
public class PosScriptImageDisplayer_Close : PosScriptLogic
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
        ImageDisplayer.CloseImageDisplayer();
    }
}
