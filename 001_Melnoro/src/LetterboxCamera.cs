using UnityEngine;

/// <summary>
/// Keeps this camera's viewport at targetAspect: bars above and below on a narrower screen
/// (letterbox), at the sides on a wider one (pillarbox). PanCamera builds its projection with
/// targetAspect.
/// </summary>
public class LetterboxCamera : MonoBehaviour {
	public float targetAspect = 16f / 9f;

	float appliedScreenAspect = -1f;
	float appliedTargetAspect = -1f;

	void Start()
	{
		ApplyBars();
	}

	void Update()
	{
		ApplyBars();
	}

	/// <summary>
	/// Sets the camera rect when the screen or the target aspect changed since the last time.
	/// </summary>
	void ApplyBars()
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null || targetAspect <= 0f || Screen.height <= 0)
			return;
		float screenAspect = (float)Screen.width / Screen.height;
		if (screenAspect == appliedScreenAspect && targetAspect == appliedTargetAspect)
			return;
		appliedScreenAspect = screenAspect;
		appliedTargetAspect = targetAspect;

		float scaleHeight = screenAspect / targetAspect;
		if (scaleHeight < 1f)
		{
			cam.rect = new Rect(0f, (1f - scaleHeight) / 2f, 1f, scaleHeight);
		}
		else
		{
			float scaleWidth = 1f / scaleHeight;
			cam.rect = new Rect((1f - scaleWidth) / 2f, 0f, scaleWidth, 1f);
		}
	}
}
