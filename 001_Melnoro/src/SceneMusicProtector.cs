using UnityEngine;

/// <summary>
/// Keeps the music object it sits on alive across level loads. Only one is kept; PosUI.LoadLevel
/// destroys it when moving to a different level.
/// </summary>
public class SceneMusicProtector : MonoBehaviour
{
	public static SceneMusicProtector Instance { get; private set; }

	public void Awake()
	{
		// A second protector, such as the one in a revisited scene, gives way to the kept music.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void DestroyMusic()
	{
		Instance = null;
		Destroy(gameObject);
	}
}
