using UnityEngine;

/// <summary>
/// The character's lip sync settings: how far its mouth opens with the voice and how fast it
/// follows. LipsyncEvent changes them for a scene. Nothing here moves a mouth: no character sets
/// up a mouth animation.
/// </summary>
public class Lipsync : MonoBehaviour {
	public float volume = 10f;
	public float mouthBlendSpeed = 10f;
}
