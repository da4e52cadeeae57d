/// <summary>
/// Marks a node that lives as a component on a scene object and fires events from there.
/// </summary>
public interface PosScriptEvent
{
}
