/// <summary>
/// Exposes the gameplay-tutorials preference as two opposite outputs; each getter reads
/// PosPrefsManager again on every access, and In does nothing.
/// </summary>
[FriendlyName("Show Tutorials?")]
[NodePath("Meta")]
public class PosScriptMeta_TutorialCheck : PosScriptLogic
{
	public bool True { get { return PosPrefsManager.GetGameplayTutorials(); } }
	public bool False { get { return !PosPrefsManager.GetGameplayTutorials();} }
    public void In()
    {
    }
}
