using UnityEngine;

namespace Melnoro.Ui
{
	/// <summary>
	/// Subtitle and tutorial lines on screen, each kept under its line id.
	/// </summary>
	public interface ICaption
	{
		/// <summary>
		/// Shows the text under lineID (replacing a line with the same id) on a background tinted
		/// by color, at the anchor of the screen. instant skips the fade-in.
		/// </summary>
		void Display(string lineID, string text, Color color, bool instant, TextAnchor anchor);

		/// <summary>
		/// As above, indented by leftPadding; with leaveVisibleBackground the line ignores
		/// Hide(lineID) and stays up until Hide() or InstantHide().
		/// </summary>
		void Display(string lineID, string text, Color color, bool instant, TextAnchor anchor, float leftPadding, bool leaveVisibleBackground);

		/// <summary>
		/// Fades out the line with that id.
		/// </summary>
		void Hide(string lineID);

		/// <summary>
		/// Fades out every line.
		/// </summary>
		void Hide();

		/// <summary>
		/// Removes every line at once.
		/// </summary>
		void InstantHide();
	}
}
