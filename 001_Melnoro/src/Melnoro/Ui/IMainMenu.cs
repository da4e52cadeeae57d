namespace Melnoro.Ui
{
	/// <summary>
	/// The start and pause menu, with save, load and settings.
	/// </summary>
	public interface IMainMenu
	{
		void Show(bool isStartMenu);

		void Show(bool isStartMenu, string startLevelName);

		void Dismiss();

		/// <summary>
		/// Loads the named save game (after the menu's fade).
		/// </summary>
		void Load(string saveName);

		void RestartGame();

		void SetStartLevel(string startLevelName);

		void SetSplashLevel(string splashLevelName);
	}
}
