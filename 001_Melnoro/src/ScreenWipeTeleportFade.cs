/*
 * Starts the shared screen-wipe teleport fade only when no other wipe holds ScreenWipe.InUse, then
 * calls the caller's delegate from the wipe's completion callback.
 */
using UnityEngine;

public class ScreenWipeTeleportFade : MonoBehaviour
{
	public delegate void ScreenWipeTeleportFadeDelegate();

	public AnimationCurve curve;

	public float fadeTime = 2f;

	public void DoFade(ScreenWipeTeleportFadeDelegate screenWipeTeleportFadeDelegate)
	{
		if (!ScreenWipe.InUse)
		{
			// Set before the coroutine starts, so a second DoFade call while this wipe runs is
			// ignored rather than queued.
			ScreenWipe.InUse = true;
			StartCoroutine(ScreenWipe.use.TeleportFade(fadeTime, curve, delegate
			{
				screenWipeTeleportFadeDelegate();
			}));
		}
	}
}
