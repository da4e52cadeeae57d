/// <summary>
/// Stores the inverse of CanTeleport in PosGuiLayers.NoTeleporting, so passing true allows
/// teleporting.
/// </summary>
[FriendlyName("Set Teleport")]
[NodePath("Meta")]
public class PosScriptMeta_SetTeleport : PosScriptLogic
{
    public bool Out {get{return true;}}
    public void In(bool CanTeleport)
    {
        PosGuiLayers.NoTeleporting = !CanTeleport;
    }
}
