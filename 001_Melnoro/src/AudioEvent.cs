/*
 * Plays one AudioSource clip as a timed sequence event, placed at a marker object and scaled by
 * the SFX volume setting. Reload, which also runs in the editor, sets the event duration from the
 * clip length unless customLength is set, and tracks the marker and an optional custom source by
 * name. When a custom source is set, Update makes this source follow that source's position,
 * rotation and volume every frame. alreadyPlaying stops a second Play from starting the clip again
 * until Stop or Rewind clears it.
 */
using System;
using UnityEngine;

[ExecuteInEditMode()]
public class AudioEvent : GameEvent
{
    public bool muteEvent;
    public AudioSource source;
    public float audioEventVolume = 1f;
    [SerializeField]
    public System.Guid lineUuid;
    public bool timeSet;
    public GameObject marker;
    public string markerName;
    public bool customLength;
    public AudioSource customAudioSource;
    public string customAudioSourceName;
	/// <summary>
	/// Last duration seen by Reload. A change calls base.Stop so the sequence picks up the new
	/// length.
	/// </summary>
	public System.TimeSpan previousDuration;
	
	private bool alreadyPlaying;
	private AudioClip lastAudioClip;

    public AudioEvent()
    {
    }

    public override void Reload()
    {
		if(this.customAudioSource != null)
		{
			if(!this.customAudioSource.name.Equals(this.customAudioSourceName))
			{
				this.customAudioSourceName = this.customAudioSource.name;
			}
		}
		else
		{
			customAudioSource = getCustomAudioSource();
		}
		
		// A newly assigned clip clears timeSet, so the duration below is taken again from that
		// clip.
		if (source.clip != null && this.lastAudioClip != source.clip){
			this.timeSet = false;
		}
		
		if(this.duration != this.previousDuration)
		{
			this.previousDuration = this.duration;
			base.Stop();
		}
		
        // is the voice clip set already?
        if (source.clip != null && !this.timeSet && !this.customLength)
        {
			this.lastAudioClip = source.clip;
            this.timeSet = true;
			// Example: a 3.25 s clip gives a duration of 00:00:03.25.
			this.duration = System.TimeSpan.Parse(System.TimeSpan.FromSeconds(source.clip.length).ToString());
        }
		
		
        if (this.marker && this.marker.name != this.markerName)
        {
            this.markerName = this.marker.name;
        }

        // A stored marker name wins. With no name, the marker defaults to the player.
        if (this.markerName != null)
        {
            this.marker = GameObject.Find(this.markerName);
        }
        else
        {
			this.marker = PosGuiLayers.FindPlayer();
        }
    }

    public override void Play()
    {
        // On a second Play while still marked as playing, the source is only unpaused if the event
        // is paused.
        if (!this.muteEvent && !alreadyPlaying)
        {
			alreadyPlaying = true;
			
            if (this.markerName != null)
            {
                this.marker = GameObject.Find(this.markerName);
            }
            else
            {
				this.marker = PosGuiLayers.FindPlayer();
            }
            if (!this.marker)
            {
				this.marker = PosGuiLayers.FindPlayer();
            }
            // Moves the event, and with it the source, to the marker, so positional audio comes
            // from there.
            base.transform.position = this.marker.transform.position;

			if(source)
			{
            	// UpdateState scales the SFX volume by audioEventVolume; this class's own Update
            	// hides the one that would call it every frame.
            	UpdateState();
	            this.source.Play();
			}
        }
        else if (this.isPaused && this.source)
        {
            this.source.UnPause();
        }
        base.Play();
    }
	
	public override void Pause()
	{
        if (this.source)
        {
            this.source.Pause();
        }
        base.Pause();
	}
	
	public void SkipSequence()
	{
		this.Stop();
	}
	
	/// <summary>
	/// Per frame, a custom source's volume times audioEventVolume replaces the SFX-scaled volume
	/// that UpdateState set in Play.
	/// </summary>
	public void Update()
	{
		if(this.customAudioSource != null)
		{
			this.source.transform.position = this.customAudioSource.transform.position;
			this.source.transform.rotation = this.customAudioSource.transform.rotation;
			this.source.volume = this.customAudioSource.volume * this.audioEventVolume;
		}
	}

    public override void UpdateState()
    {
        AudioSource audioSource = base.gameObject.GetComponent<AudioSource>();
        if (audioSource != null)
        {
            audioSource.volume = PosPrefsManager.GetFullSFXVolume() * this.audioEventVolume;
        }
    }
	
    public override void Stop()
    {
        if (!this.muteEvent)
        {
            if (this.source)
            {
                // Looping sources keep playing through Stop and Rewind, and alreadyPlaying stays
                // set for them.
                if (!this.source.loop)
                {
                    this.source.Stop();
					alreadyPlaying = false;
                }
            }
        }
        base.Stop();
        return;
    }

    public override void Rewind()
    {
        if (this.source)
        {
            if (!this.source.loop)
            {
                this.source.Stop();
				alreadyPlaying = false;
                // Only non-looping sources rewind the base event.
                base.Rewind();
            }
        }
        return;
    }

    /// <summary>
    /// Caches this object's AudioSource and the custom source. A muted event caches neither.
    /// </summary>
    private void Start()
    {
        if(!this.muteEvent)
		{			
         	this.source = base.GetComponent<AudioSource>();
			this.customAudioSource = this.getCustomAudioSource();
		}
    }
	
	private AudioSource getCustomAudioSource()
	{
		AudioSource tempAS = null;
	    // A null or empty name returns null, which leaves Update doing nothing.
	    if(this.customAudioSourceName != null && !this.customAudioSourceName.Equals(string.Empty))
        {
			// A named object missing from the scene leaves the event on its own source.
			GameObject customSourceObj = GameObject.Find(this.customAudioSourceName);
			if (customSourceObj)
				tempAS = customSourceObj.GetComponent<AudioSource>();
        }
		
		return tempAS;
	}
}
