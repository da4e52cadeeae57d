namespace Melnoro.Script.Core
{
	/// <summary>
	/// Gives a context the stored value of each variable it loads.
	/// </summary>
	public interface IContextLoader
	{
		/// <summary>
		/// Returns the stored value for the variable, or defaultVal (its current value) when there
		/// is none.
		/// </summary>
		object Load(string name, bool persistent, object defaultVal);
	}
}
