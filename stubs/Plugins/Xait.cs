// Stand-in for the XAIT navigation middleware (XAIT.Map.Path): only the type names that
// XaitMoveComponent still declares. The game navigates with UnityEngine.AI; no member is called.
namespace XAIT.Map.Path
{
	/// <summary>
	/// A path search request; only its error codes are used.
	/// </summary>
	public class SearchRequest
	{
		public enum ErrorCode
		{
			ERROR_NO_ERROR
		}
	}

	/// <summary>
	/// The result of a path search (type only).
	/// </summary>
	public class PathResult
	{
	}

	/// <summary>
	/// A moving XAIT entity (type only).
	/// </summary>
	public class MoveBasicEntity
	{
	}
}
