using Melnoro.Gameplay;

namespace Melnoro.Ui
{
	/// <summary>
	/// The inventory: the owned items, with look, hand and combine actions set by the scripts.
	/// </summary>
	public interface IInventoryWindow
	{
		/// <summary>
		/// Rereads the items after the inventory changed.
		/// </summary>
		void Refresh();

		void Dismiss();

		/// <summary>
		/// Closes with the closing animation.
		/// </summary>
		void SlowDismiss();

		void SetItemActions(InventoryItem invItem, IAction lookAction, IAction handAction);

		void SetCombineAction(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, IAction combineAction, bool keepItems);
	}
}
