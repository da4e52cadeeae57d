using Melnoro.Gameplay;

namespace Melnoro.Ui.Rue
{
	/// <summary>
	/// A bonus picture ("Interfaces/BonusContent/" + title) with its description.
	/// </summary>
	public interface IBonusContent
	{
		/// <summary>
		/// Shows the picture; action (may be null) is triggered when it is closed.
		/// </summary>
		void Show(IAction action, string title, string description);
	}
}
