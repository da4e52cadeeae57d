using UnityEngine;

/// <summary>
/// The scene's music: an AudioSource on the same object. PosScript starts it once the scene's
/// diagrams are set up.
/// </summary>
public class SceneMusicManager : MonoBehaviour
{
	/// <summary>
	/// Plays the music unless it is already playing.
	/// </summary>
	public void StartTheMusic()
	{
		AudioSource music = GetComponent<AudioSource>();
		if (music != null && !music.isPlaying)
		{
			music.Play();
		}
	}
}
