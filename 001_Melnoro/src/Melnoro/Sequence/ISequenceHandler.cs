using System;

namespace Melnoro.Sequence
{
	/// <summary>
	/// Creates sequences for the game; the game's IGameSetup supplies it.
	/// </summary>
	public interface ISequenceHandler
	{
		ISequence AddSequence(Guid identifier, string name, int numTrack, TimeSpan duration);

		string FilterSequenceName(string name);
	}
}
