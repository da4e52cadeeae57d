// Part of the engine stand-in: navigation; every point is on the mesh and a path is the straight line.
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] cornersValue = new Vector3[0];
		public Vector3[] corners { get { return (Vector3[])cornersValue.Clone(); } }
		internal void SetLine(Vector3 from, Vector3 to) { cornersValue = new[] { from, to }; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		/// <summary>Every point is on the mesh: the hit is the point itself.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	/// <summary>Keeps its settings and computes its path (the straight line, ready on the next frame's Update);
	/// from the frame after, it moves its transform along the path at its speed until it is within
	/// stoppingDistance of the end or is stopped.</summary>
	public class NavMeshAgent : Behaviour
	{
		NavMeshPath pathValue = new NavMeshPath();
		bool pending, hasDestination;
		int requestFrame, nextCorner;

		public float speed { get; set; } = 3.5f;
		public float acceleration { get; set; } = 8f;
		public float radius { get; set; } = 0.5f;
		public float stoppingDistance { get; set; }
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public bool isStopped { get; set; }
		public bool pathPending { get { return pending; } }

		/// <summary>A copy of the current path; with none, the one corner is the agent's position.</summary>
		public NavMeshPath path
		{
			get
			{
				var copy = new NavMeshPath();
				if (hasDestination && !pending) copy.cornersValue = (Vector3[])pathValue.cornersValue.Clone();
				else copy.cornersValue = new[] { transform.position };
				return copy;
			}
		}

		/// <summary>Asks for the straight path from the agent's position; pathPending holds until the next frame's Update.
		/// It works after Stop() as well.</summary>
		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
			hasDestination = true;
			pathValue.SetLine(transform.position, target);
			nextCorner = 1;
			pending = true;
			requestFrame = Time.frameCount;
			isStopped = false;
			return true;
		}
		/// <summary>Moves the agent (and its transform) at once and drops its path (its corners are read only
		/// while it has a destination, and the next SetDestination sets them anew).</summary>
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; hasDestination = false; pending = false; return true; }
		[System.Obsolete] public void Stop() { isStopped = true; }
		[System.Obsolete] public void Resume() { isStopped = false; }

		void Update()
		{
			if (pending) { if (Time.frameCount > requestFrame) pending = false; return; }
			if (!hasDestination || isStopped) return;
			float step = speed * Time.deltaTime;
			Vector3[] corners = pathValue.cornersValue;
			while (step > 0f && nextCorner < corners.Length)
			{
				float left = Vector3.Distance(transform.position, corners[nextCorner]);
				if (nextCorner == corners.Length - 1) left -= stoppingDistance;
				if (left <= 0f) return;
				float move = Mathf.Min(step, left);
				transform.position = Vector3.MoveTowards(transform.position, corners[nextCorner], move);
				step -= move;
				if (move == left) nextCorner++;
			}
		}

		internal override void OnCloned() { var p = new NavMeshPath(); p.cornersValue = (Vector3[])pathValue.cornersValue.Clone(); pathValue = p; }
	}
}
