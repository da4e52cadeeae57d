/*
 * Opens the image displayer for a named texture. The display flags, depth and click pass-through
 * setting go straight to ImageDisplayer.OpenImageDisplayer.
 */
using UnityEngine;

[NodePath("Interfaces/ImageDisplayer")]
[FriendlyName("Open Image Displayer")]
public class PosScriptImageDisplayer_Open : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }

    public void In(
        string TextureName, 
        bool ShowBlack,
        bool StretchToFit,
        bool StretchToFitWidth,
        bool StretchToFitHeight,
        bool ShowExit, 
        int Depth, bool PassesClicks)
    {
        // Arguments are passed by position in the same order as the node's inputs, so adding or
        // reordering an input means changing both parameter lists together.
        ImageDisplayer.OpenImageDisplayer(
                TextureName,
                ShowBlack,      
                StretchToFit,
                StretchToFitWidth, 
                StretchToFitHeight, 
                ShowExit, 
                Depth,
                PassesClicks);
    }
}
