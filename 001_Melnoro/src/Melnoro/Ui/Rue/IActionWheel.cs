using Melnoro.Gameplay;

namespace Melnoro.Ui.Rue
{
	/// <summary>
	/// The wheel of actions shown at the clicked point of a hotspot.
	/// </summary>
	public interface IActionWheel
	{
		/// <summary>
		/// Clears the actions and opens at the last click; the caller then adds the actions.
		/// </summary>
		void Display(bool isPerson);

		void AddAction(IAction action);

		bool Visible { get; }
	}
}
