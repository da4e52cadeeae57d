namespace Melnoro.Sequence
{
	/// <summary>
	/// An event placed on a sequence's timeline, as the Add*Event methods hand it back to an import
	/// tool. It is a marker: callers keep it as a handle and call nothing on it.
	/// </summary>
	public interface IEvent
	{
	}
}
