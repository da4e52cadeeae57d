using UnityEngine;

/// <summary>
/// The per-character click hook: ClickCharacterNavMeshController calls WalkCharacter on each
/// floor click before it starts the walk. The base does nothing; EricaWatcher switches walk/run.
/// </summary>
public class CharacterWatcher : MonoBehaviour
{
	/// <summary>
	/// Called once per accepted floor click, with PosGuiLayers.ClickCount already set.
	/// </summary>
	public virtual void WalkCharacter()
	{
	}
}
