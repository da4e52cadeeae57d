/// <summary>
/// The compared value starts false and In only sets it to false, so True always reads false and
/// False true.
/// </summary>
[FriendlyName("Is iOS?")]
[NodePath("Meta")]
public class PosScriptMeta_iOSCheck : PosScriptLogic
{
	bool m_CompareValue = false;
	public bool True { get { return m_CompareValue; } }
	public bool False { get { return !m_CompareValue;} }
    public void In()
    {
        m_CompareValue = false;
    }
}
