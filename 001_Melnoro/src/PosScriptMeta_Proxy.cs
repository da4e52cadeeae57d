/// <summary>
/// Passes its input straight through to its output.
/// </summary>
[FriendlyName("Proxy", "Simply passes inputs to the outputs.")]
[NodePath("Meta")]
public class PosScriptMeta_Proxy : PosScriptLogic
{
    /// <summary>
    /// Always true, so every input is forwarded to the output unchanged.
    /// </summary>
    [AlwaysReturnTrue]
	public bool Out{get{return true;}}
    public void In(){}
}
