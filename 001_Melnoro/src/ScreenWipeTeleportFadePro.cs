/*
 * Starts the camera-based teleport fade on camera1 only when ScreenWipe.InUse is clear, passing an
 * empty callback so nothing runs when it finishes.
 */
using UnityEngine;

public class ScreenWipeTeleportFadePro : MonoBehaviour
{
	public Camera camera1;

	public AnimationCurve curve;

	public float fadeTime = 2f;

	private static ScreenWipe.ScreenWipeDelegate co;

	public void DoFade()
	{
		if (!ScreenWipe.InUse)
		{
			ScreenWipe.InUse = true;
			StartCoroutine(ScreenWipe.use.TeleportFadePro(camera1, fadeTime, curve, delegate
			{
			}));
		}
	}
}
