namespace Melnoro.Ui.Rue
{
	/// <summary>
	/// The player's phone, opened from the menu bar.
	/// </summary>
	public interface ICellphone
	{
		void Show();

		/// <summary>
		/// Forgets what the scripts put on the phone (with the subroutines).
		/// </summary>
		void Clear();
	}
}
