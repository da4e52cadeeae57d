using System;

namespace Melnoro.Sequence
{
	/// <summary>
	/// Called once when a played sequence ends or is stopped (not when it is cancelled). Sequence
	/// passes null sender and args; a SequenceProxy that cannot load its sequence calls it at once.
	/// </summary>
	public delegate void SequenceEnded(object sender, EventArgs args);

	/// <summary>
	/// A cutscene as the script nodes see it: a Sequence, or a SequenceProxy that loads one on play.
	/// </summary>
	public interface ISequence
	{
		Guid SequenceIdentifier { get; set; }

		bool IsPlaying { get; }

		/// <summary>
		/// Starts the sequence; endDelegate (may be null) is called when it ends.
		/// </summary>
		void Play(SequenceEnded endDelegate);

		/// <summary>
		/// Stops and reports the end to the Play delegate.
		/// </summary>
		void Stop();

		/// <summary>
		/// Stops without reporting the end.
		/// </summary>
		void Cancel();
	}
}
