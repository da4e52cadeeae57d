namespace Melnoro.Utilities
{
	/// <summary>
	/// Listener for MemoryManager.OnMemoryLow: the element frees what it can reload later.
	/// </summary>
	public delegate void MemoryLowDelegate();
}
