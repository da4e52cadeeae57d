/*
 * Starts, stops, mutes, unmutes or toggles the AudioSource on a target object when the event
 * plays. The target comes from the inspector reference or its stored name. When
 * audioObjectArgument is not None, it comes instead from a name read out of
 * PosScript.GlobalContext. Stop does nothing beyond the base event.
 */
using UnityEngine;
using System;

public class AudioStartStopEvent : GameEvent
{
	public bool muteEvent = false;
    public GameObject audioObject;	
	public string audioObjectName;
	public argsEnum audioObjectArgument;
	public bool startAudio = false;
	public bool stopAudio = false; 
	public bool muteAudio = false;
	public bool unmuteAudio = false; 
	public bool toggleAudio = false;   
	
	/// <summary>
	/// Member names double as GlobalContext keys through ToString. None means the inspector
	/// reference or stored name is used.
	/// </summary>
	public enum argsEnum{
        None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8,
        EventArg9, EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15
    }
   
    public override void Reload()
	{ 
		if(audioObject){
			if(audioObject.name != audioObjectName){
				audioObjectName = (audioObject.name);
			}
		}
	}
	
	/// <summary>
	/// This event needs to be initialized when non-repeatable, otherwise it can't find the named object as intended. Credits page is example.
	/// <summary>
	public void Start(){
		if(!muteEvent && audioObjectName != null){
			audioObject = GameObject.Find(audioObjectName);
		} 
	}

	/// <summary>
	/// Play individual event - overrides base
	/// </summary>
	public override void Play()
	{
		if(!muteEvent){
			if(!audioObject  && GameObject.Find(audioObjectName) != null){
				audioObject = GameObject.Find(audioObjectName);
			}
			
			// A set argument wins over any reference found above, and the name it looks up also
			// overwrites audioObjectName.
			if (!audioObjectArgument.ToString().Equals("None")) {
				audioObjectName = PosScript.GlobalContext.Get<String>(audioObjectArgument.ToString());
				audioObject = GameObject.Find(audioObjectName);
			}
			
			if(audioObject){				
				if(startAudio){
				    // Sources under a parent named MusicGroup are unmuted when started, unless
				    // muteAudio also asks for muting.
				    if(audioObject.transform.parent !=null  &&  audioObject.transform.parent.name.Equals("MusicGroup") && !muteAudio){
				        audioObject.GetComponent<AudioSource>().mute = false;
			        }
					audioObject.GetComponent<AudioSource>().time = 0;
					audioObject.GetComponent<AudioSource>().Play();
					
				} 
				// This runs after the start branch, so with both flags set the clip ends up
				// stopped at time 0.
				if(stopAudio){								
				    if(audioObject.transform.parent !=null  &&  audioObject.transform.parent.name.Equals("MusicGroup") && !unmuteAudio){
				        audioObject.GetComponent<AudioSource>().mute = true;
			        }
					audioObject.GetComponent<AudioSource>().Stop(); 
					 audioObject.GetComponent<AudioSource>().time = 0;
				} 
				// This parses as (toggleAudio && mute) || unmuteAudio, so unmuteAudio always
				// unmutes and beats muteAudio. A toggle alone flips the current state: a muted
				// source becomes unmuted, and the next play mutes it again.
				if(toggleAudio && audioObject.GetComponent<AudioSource>().mute || unmuteAudio){
					audioObject.GetComponent<AudioSource>().mute = false;				
				} else if(toggleAudio && !audioObject.GetComponent<AudioSource>().mute || muteAudio){
					audioObject.GetComponent<AudioSource>().mute = true;				
				}
			}			
		}		
		base.Play();
	}	
	
	/// <summary>
	/// Handles stopping an individual event - overrides base
	/// </summary>
	public override void Stop()
	{			
		
		base.Stop();
	}
}
