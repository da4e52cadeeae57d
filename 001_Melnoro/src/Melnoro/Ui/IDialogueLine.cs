/*
 * Read-only shape of a dialogue line: an array of segments plus actor, target and title strings.
 */
namespace Melnoro.Ui
{
    public interface IDialogueLine
    {
        IDialogueSegment[] DialogueSegments { get; }
        string Actor { get; }
        string Target { get; }
        string Title { get; }
    }
}
