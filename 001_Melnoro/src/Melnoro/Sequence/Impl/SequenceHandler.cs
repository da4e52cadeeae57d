/*
 * Implements ISequenceHandler by forwarding to static methods of the global-namespace Sequence
 * class; AddSequence then stamps the caller's identifier on the result and returns a null result
 * untouched.
 */
using System;
using Melnoro.Sequence;

namespace Melnoro.Sequence.Impl {

    public class SequenceHandler : ISequenceHandler {

        public ISequence AddSequence(Guid identifier, string name, int numTrack, TimeSpan duration) {
            ISequence sequence = global::Sequence.AddSequence(name, numTrack, duration);
            if (sequence != null) {
                sequence.SequenceIdentifier = identifier;
            }
            return sequence;
        }

        public string FilterSequenceName(string name) {
            return global::Sequence.FilterSequenceName(name);
        }

    }

}
