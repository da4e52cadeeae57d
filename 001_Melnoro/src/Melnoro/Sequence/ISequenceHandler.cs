namespace Melnoro.Sequence
{
	/// <summary>
	/// Creates sequences for the game (SequenceHandler). Nothing calls it through the interface,
	/// so it has no members.
	/// </summary>
	public interface ISequenceHandler
	{
	}
}
