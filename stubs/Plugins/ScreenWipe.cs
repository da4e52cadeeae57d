// Stand-in for ScreenWipe (global namespace), the screen-wipe script with the project's own
// additions: the InUse lock, TeleportFade(Pro), FastForward and PlayNormal. It draws no wipe: each
// fade coroutine runs for its time (scaled time, so FastForward speeds it up) and then calls back.
using System.Collections;
using UnityEngine;

public class ScreenWipe : MonoBehaviour
{
	public delegate void ScreenWipeDelegate();

	/// <summary>
	/// The lock shared by the fade callers: set before a fade starts, cleared when it ends.
	/// </summary>
	public static bool InUse { get; set; }

	/// <summary>
	/// The one instance; made (kept across scene loads) on first use when no scene has one.
	/// </summary>
	public static ScreenWipe use
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("ScreenWipe");
				DontDestroyOnLoad(go);
				go.AddComponent<ScreenWipe>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Time.timeScale while fast-forwarding.
	/// </summary>
	private const float fastForwardTimeScale = 4f;

	private static ScreenWipe instance;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public void FastForward()
	{
		Time.timeScale = fastForwardTimeScale;
	}

	/// <summary>
	/// Back to normal speed.
	/// </summary>
	public void PlayNormal()
	{
		Time.timeScale = 1f;
	}

	public IEnumerator TeleportFade(float time, AnimationCurve curve, ScreenWipeDelegate onDone)
	{
		return Fade(time, onDone);
	}

	public IEnumerator TeleportFadePro(Camera cam, float time, AnimationCurve curve, ScreenWipeDelegate onDone)
	{
		return Fade(time, onDone);
	}

	/// <summary>
	/// Waits for the fade time, frees the lock, then calls back.
	/// </summary>
	private IEnumerator Fade(float time, ScreenWipeDelegate onDone)
	{
		float elapsed = 0f;
		while (elapsed < time)
		{
			yield return null;
			elapsed += Time.deltaTime;
		}
		InUse = false;
		if (onDone != null)
		{
			onDone();
		}
	}
}
