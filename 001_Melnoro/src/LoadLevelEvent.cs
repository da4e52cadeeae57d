/*
 * Sequence event that switches scenes. Play records the previous and the target scene names in the
 * shared global context and schedules LoadNewLevel on a timer. It can also fade the screen to
 * black and stop the music tracks while that timer runs. The level name comes from the inspector,
 * or from a global context entry chosen by levelNameArgument. LaunchLevelAsync polls an
 * asynchronous load each frame and starts the fade partway through. Stop lets such a load activate
 * its scene.
 */
using UnityEngine;
using System.Collections;
using System; // For Enum

public class LoadLevelEvent : GameEvent
{
	public enum argsEnum 
    {
		None,
		EventArg1,
		EventArg2,
		EventArg3,
		EventArg4,
		EventArg5,
		EventArg6,
		EventArg7,
		EventArg8,
		EventArg9,
		EventArg10,
		EventArg11,
		EventArg12,
		EventArg13,
		EventArg14,
		EventArg15
	};
	
	public bool muteEvent = false;
	public string levelName;
	/// <summary>
	/// When this is not None, Play replaces levelName with the global context string stored under
	/// the member's own name, so EventArg3 reads the key "EventArg3".
	/// </summary>
	public argsEnum levelNameArgument = 0;
	public bool noFade;
	public bool stopMusicGroup;
	public bool immediateLoad;
	
	public bool useCustomDelayTime;
	public bool useCustomFadeTime;
	public bool useAsyncLoad;
	private AsyncOperation async;
	private bool launchingGame = false;
	private bool fadeStarted = false;
	private float loadStartTime = 0.0f;
	private float timeSinceStart = 0.0f;
	
	/// <summary>
	/// Delays are in seconds before LoadNewLevel runs. immediateLoad's 0.05 takes precedence over
	/// customDelayTime, which in turn replaces this 1 second default.
	/// </summary>
	private float defaultLoadTime = 1f;
	private float immediateLoadTime = 0.05f;
	public float customDelayTime = 1;
	public float customFadeTime = 1f;

	// Use this for initialization
	
	public void Start ()
	{
		
	}
	
	/// <summary>
	/// Fades out to black over a fixed 1 second through the interface manager's screen fader; the
	/// overload below takes the duration instead.
	/// </summary>
	public void StartFade()
	{
        var interfaceManager = Melnoro.LogicManager.LogicManager.InterfaceManager;
        interfaceManager.ScreenFader.FadeOut(Color.black, 1.0f);
    }
	
	public void StartFade(float inDuration)
	{
        var interfaceManager = Melnoro.LogicManager.LogicManager.InterfaceManager;
        interfaceManager.ScreenFader.FadeOut(Color.black, inDuration);
    }
	
	public override void Play()
	{
        if (!muteEvent)
        {
            if (!levelNameArgument.ToString().Equals("None"))
            {
                levelName = PosScript.GlobalContext.Get<string>(levelNameArgument.ToString());
            }

            //Put the name of the old scene that was loaded before this new one.
            //	But, if you want to go back to the scene before the last scene...
            //	Or any other complex stated backtracking, setup in game events.
            PosScript.GlobalContext.Set<string>("PreviousScene", PosUnityHelper.GetLoadedLevelName());
            // PreviousScene is captured before any load starts, so it still names the scene being
            // left, while CurrentScene already holds the destination.
            PosScript.GlobalContext.Set<string>("CurrentScene", levelName);

            if (immediateLoad)
            {
                // Invoke finds the method by its string name, so renaming LoadNewLevel would stop
                // the load without a compile error.
                Invoke("LoadNewLevel", immediateLoadTime);
            }
            else if (useCustomDelayTime)
            {
                Invoke("LoadNewLevel", customDelayTime);
            }
            else
            {
                Invoke("LoadNewLevel", defaultLoadTime);
            }

            // The fade starts right away and runs alongside the load delay, so a fade longer than
            // the delay is cut short by the scene change.
            if (!noFade)
            {
                if (useCustomFadeTime)
                {
                    StartFade(customFadeTime);
                }
                else
                {
                    StartFade();
                }

            }

            if (stopMusicGroup)
            {
                // Only the group root is checked before use; each of the five named children must
                // then exist and carry an AudioSource. Clearing playOnAwake keeps the tracks from
                // restarting on their own.
                if (GameObject.Find("MusicGroup") != null)
                {
                    GameObject.Find("MusicGroup/MainTrack").GetComponent<AudioSource>().Stop();
                    GameObject.Find("MusicGroup/AddTrack1").GetComponent<AudioSource>().Stop();
                    GameObject.Find("MusicGroup/AddTrack2").GetComponent<AudioSource>().Stop();
                    GameObject.Find("MusicGroup/AddTrack3").GetComponent<AudioSource>().Stop();
                    GameObject.Find("MusicGroup/AddTrack4").GetComponent<AudioSource>().Stop();
                    GameObject.Find("MusicGroup/MainTrack").GetComponent<AudioSource>().playOnAwake = false;
                    GameObject.Find("MusicGroup/AddTrack1").GetComponent<AudioSource>().playOnAwake = false;
                    GameObject.Find("MusicGroup/AddTrack2").GetComponent<AudioSource>().playOnAwake = false;
                    GameObject.Find("MusicGroup/AddTrack3").GetComponent<AudioSource>().playOnAwake = false;
                    GameObject.Find("MusicGroup/AddTrack4").GetComponent<AudioSource>().playOnAwake = false;
                }
            }
        }
        base.Play ();
	}
    
    public void LoadNewLevel()
    {
        // Clears the extra-sequence flag before handing the name to the UI loader, so the flag
        // does not carry over into the new scene.
        PosGuiLayers.ExtraSequencePlaying = false;
        Melnoro.Ui.PosUI.LoadLevel(levelName, false);
    }
	
	public IEnumerator LaunchLevelAsync(string levelname)
	{
		// The flag is never cleared here, so on a given instance only the first call runs the
		// polling loop and later calls end at once.
		if(!launchingGame)
		{
			launchingGame = true;
			loadStartTime = Time.realtimeSinceStartup;
			while (!async.isDone)
			{
				timeSinceStart = Time.realtimeSinceStartup - loadStartTime;
				float p = async.progress * 100;
				Debug.Log(" async.progress = " + async.progress + ", i guess this will show always 0 in the console");
				
				// The fade starts once, after progress passes 40 percent, and lasts as long as
				// loading has taken so far: reaching 40 percent after 0.8 seconds gives a 0.8
				// second fade.
				if(!noFade && p > 40 && !fadeStarted)
				{
					fadeStarted = true;
					StartFade(timeSinceStart);
				}
				
				yield return true;
			}
			Debug.Log("but this should do: loading done: 100%.");
		}
	}
	
    public override void Stop ()
    {
    	if(useAsyncLoad && async != null)
		{
			// Lets an async load that is being held back finish by activating its scene when the
			// event stops.
			async.allowSceneActivation = true;
		}
		
        base.Stop ();
    }
}
