using UnityEngine;
using System;

[ExecuteInEditMode]
public class AudioRandomEvent : GameEvent
{
	public bool muteEvent = false;
    public AudioClip[] randomAudioClips;
	public GameObject marker;
	public string markerName;
	public float volume = 1.0f;//has to have separate volume due to overlap

	private Boolean alreadyPlaying;
	private AudioClip audioToPlay;
	private int randomClip;

	/// <summary>
	/// Keeps markerName in step with an assigned marker, then looks the marker up again by that
	/// name so it is found by name after a reload.
	/// </summary>
	public override void Reload()
	{ 
		if(marker){
			if(marker.name != markerName){
				markerName = (marker.name);
			}
		}
		
		if(markerName != null){
			marker = GameObject.Find(markerName);
		}
	}

	/// <summary>
	/// Play individual event - overrides base
	/// </summary>
	public override void Play()
	{		                  
		// Plays at most once until Stop clears alreadyPlaying. Stop clears it only for a
		// non-looping source, so a looping source is never played again.
		if(!muteEvent && !alreadyPlaying){
			alreadyPlaying = true;

		    // Needs at least one clip. The integer Range excludes its upper bound, so three clips
		    // give an index of 0, 1 or 2.
		    randomClip = UnityEngine.Random.Range(0, randomAudioClips.Length);
		    audioToPlay = randomAudioClips[randomClip];
			
	    	// Falls back to the player when no name is set or the name matches no active object.
	    	if(markerName!=null){
				marker = GameObject.Find(markerName);
			} else {
				marker = PosGuiLayers.FindPlayer();
			}
			// Covers a name that no longer matches any object.
			if(marker==null){
				marker = PosGuiLayers.FindPlayer();
			}
			
		    transform.position = marker.transform.position;
		    // Scales by the global SFX level, e.g. 0.8 SFX × 0.5 volume = 0.4.
		    this.GetComponent<AudioSource>().volume = PosPrefsManager.GetFullSFXVolume() * volume;
			this.GetComponent<AudioSource>().PlayOneShot(audioToPlay);
		}
		else if (isPaused)
		{
			GetComponent<AudioSource>().UnPause();
		}
		
		base.Play();
	}

	/// <summary>
	/// Handles pausing - overrides base
	/// </summary>
	public override void Pause()
	{		
		GetComponent<AudioSource>().Pause();
		base.Pause();
	}

	/// <summary>
	/// Used to immediatly skip reaming volleys in this sequence
	/// </summary>
	public void SkipSequence()
	{
		Stop();
	}

	/// <summary>
	/// Handles stopping an individual event - overrides base
	/// </summary>
	public override void Stop()
	{	
		if(!muteEvent){
			// only stop audio if it has no Loop set.
			if ((this.GetComponent<AudioSource>()!=null) && (!this.GetComponent<AudioSource>().loop)) {
				this.GetComponent<AudioSource>().Stop();
				alreadyPlaying = false;
			}
		}
		base.Stop();
	}

    /// <summary>
    /// Rewind is meant to be an immediate return to the start state.  For actions that require fading or
    /// some other type of gradual rewind, a seperate command should be implemented to tell the sequence manager not
    /// to rewind the event until the action is complete
    /// </summary>
    public override void Rewind()
    {
		if ((this.GetComponent<AudioSource>()!=null) && (!this.GetComponent<AudioSource>().loop)) {
			this.GetComponent<AudioSource>().Stop();
			base.Rewind();
		}
    }
}
