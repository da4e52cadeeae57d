// Stand-in for ScreenWipe (global namespace), the screen-wipe script with the project's own
// additions: the InUse lock, TeleportFade(Pro), FastForward and PlayNormal. It draws no wipe: each
// fade coroutine runs for its time (scaled time, so FastForward speeds it up) and then calls back.
using System.Collections;
using UnityEngine;

public class ScreenWipe : MonoBehaviour
{
	public delegate void ScreenWipeDelegate();

	/// <summary>
	/// The lock shared by the fade callers: set before a fade starts, cleared when the last fade
	/// ends.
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
	private int runningFades;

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
	/// Back to normal speed; the lock stays only while a fade is still running.
	/// </summary>
	public void PlayNormal()
	{
		Time.timeScale = 1f;
		InUse = runningFades > 0;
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
		runningFades++;
		InUse = true;
		float elapsed = 0f;
		while (elapsed < time)
		{
			yield return null;
			elapsed += Time.deltaTime;
		}
		runningFades--;
		InUse = runningFades > 0;
		if (onDone != null)
		{
			onDone();
		}
	}
}
