using UnityEngine;

/// <summary>
/// The camera's target aspect; PanCamera builds its projection with targetAspect.
/// </summary>
public class LetterboxCamera : MonoBehaviour {
	public float targetAspect = 16f / 9f;
}
