namespace Melnoro.Gameplay
{
	/// <summary>
	/// Where an inventory item stands for the player. Saves store the names.
	/// </summary>
	public enum InventoryItemStatus
	{
		/// <summary>Never had.</summary>
		NotOwned,
		/// <summary>In the inventory now.</summary>
		Own,
		/// <summary>Had once, then used up, removed or moved to another bag.</summary>
		EverOwned
	}
}
