/// <summary>
/// Calling In clears both overlay-hiding flags on PosGuiLayers, including the hover-text one; Out
/// always reports true.
/// </summary>
[FriendlyName("Show Overlay GUI")]
[NodePath("Meta")]
public class PosScriptMeta_ShowOverlayGUI : PosScriptLogic
{
    public bool Out {get{return true;}}
    public void In()
    {
        PosGuiLayers.HideOverlayGUI = false;
        PosGuiLayers.HideOverlayGUIFlags_HoverTextOn = false;
    }
}
