/// <summary>
/// Base of every visual-script node that is not bound as a component. A diagram (a generated
/// Melnoro.Script.Context) creates its nodes with new, wires their events to other nodes' inputs
/// and then calls Loaded on each. Deriving from UnityEngine.Object gives the nodes the engine's
/// static helpers, such as FindObjectsOfType, without qualification.
/// </summary>
public class PosScriptLogic : UnityEngine.Object
{
	/// <summary>
	/// Called once on every node of a diagram after all of its links are wired.
	/// </summary>
	public virtual void Loaded()
	{
	}
}
