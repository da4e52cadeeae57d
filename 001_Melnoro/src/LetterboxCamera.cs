using UnityEngine;

/// <summary>
/// Keeps this camera's viewport at targetAspect: bars above and below on a narrower screen
/// (letterbox), at the sides on a wider one (pillarbox). PanCamera builds its projection with
/// targetAspect.
/// </summary>
public class LetterboxCamera : MonoBehaviour {
	public float targetAspect = 16f / 9f;

	void Start()
	{
		ApplyBars();
	}

	void Update()
	{
		ApplyBars();
	}

	void ApplyBars()
	{
		Camera cam = GetComponent<Camera>();
		float screenAspect = (float)Screen.width / Screen.height;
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
