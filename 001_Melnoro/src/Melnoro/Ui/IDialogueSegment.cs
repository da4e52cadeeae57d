namespace Melnoro.Ui
{
	/// <summary>
	/// One segment of an IDialogueLine. Nothing reads a segment, so it has no members.
	/// </summary>
	public interface IDialogueSegment
	{
	}
}
