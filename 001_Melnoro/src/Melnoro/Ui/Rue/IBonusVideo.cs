using Melnoro.Gameplay;

namespace Melnoro.Ui.Rue
{
	/// <summary>
	/// A bonus video player.
	/// </summary>
	public interface IBonusVideo
	{
		/// <summary>
		/// Plays the video; action (may be null) is triggered when it is closed. From the main menu
		/// gallery the player can step to the other videos.
		/// </summary>
		void Show(string videoName, IAction action, bool calledFromMainMenu = true);
	}
}
