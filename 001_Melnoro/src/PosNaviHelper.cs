using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Stops walks and sets walk speeds on a character, whichever walk controller it carries.
/// </summary>
public static class PosNaviHelper
{
	/// <summary>
	/// Stops the character's walk: its NPC or click controller, else an agent on the object itself.
	/// </summary>
	public static void StopWalking(GameObject obj)
	{
		// ClickCharacterNavMeshController derives from NPCNavMeshController, so this finds either.
		NPCNavMeshController controller = obj.GetComponent<NPCNavMeshController>();
		if (controller != null)
		{
			controller.StopWalking();
			return;
		}

		NavMeshAgent agent = obj.GetComponent<NavMeshAgent>();
		if (agent != null)
			agent.isStopped = true;
	}

	/// <summary>
	/// Stops the player's walk: the probe agent and the walking and following flags.
	/// </summary>
	public static void StopWalking(ClickCharacterNavMeshController controller)
	{
		controller.StopWalking();
	}

	/// <summary>
	/// Sets the walk speed on the character's probe agent, or on an agent on the object itself.
	/// </summary>
	public static void SetSpeed(GameObject obj, float speed)
	{
		NPCNavMeshController controller = obj.GetComponent<NPCNavMeshController>();
		NavMeshAgent agent = (controller != null) ? controller.xaitMoveComponent : null;
		if (agent == null)
			agent = obj.GetComponent<NavMeshAgent>();

		if (agent != null)
			agent.speed = speed;
		else
			Debug.LogWarning("PosNaviHelper.SetSpeed: " + obj.name + " has no navigation agent");
	}
}
