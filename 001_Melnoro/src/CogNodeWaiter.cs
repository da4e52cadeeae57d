using System;

/// <summary>
/// The wait of the cognition nodes: the Wait node's waiter with no cancel trigger. It raises the
/// busy counters if asked, and after the goal time fires the node's event.
/// </summary>
internal class CogNodeWaiter : PosScriptSeq_Wait.NodeWaiter
{
	public CogNodeWaiter(PosScriptLogic logicNode, EventHandler eventHandler, float goalTime, bool setBusy)
		: base(logicNode, eventHandler, goalTime, setBusy, null)
	{
	}
}
