namespace Melnoro.Ui
{
	/// <summary>
	/// The always-visible bar of buttons (menu, phone, hints...).
	/// </summary>
	public interface IMenuBar
	{
		/// <summary>
		/// Draws attention to the phone button, e.g. when a new hint arrives.
		/// </summary>
		void BlinkCellphone();
	}
}
