namespace Melnoro.Script.Generated
{
	/// <summary>
	/// The diagrams that run in every scene, on the "Global Diagrams" object. None yet.
	/// </summary>
	public class GlobalDiagrams : Context
	{
	}
}
