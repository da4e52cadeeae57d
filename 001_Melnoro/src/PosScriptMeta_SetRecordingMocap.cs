/// <summary>
/// Copies In's argument into the shared PosGuiLayers.RecordingMocap flag; Out always reports true.
/// </summary>
[FriendlyName("Set Recording Mocap")]
[NodePath("Meta")]
public class PosScriptMeta_SetRecordingMocap : PosScriptLogic
{
    public bool Out {get{return true;}}
    public void In(bool RecordingMocap)
    {
        PosGuiLayers.RecordingMocap = RecordingMocap;
    }
}
