using UnityEngine;

/// <summary>
/// Overrides a character's Lipsync volume and mouthBlendSpeed while the event plays, and Stop puts
/// back the pair captured in Play.
/// </summary>
public class LipsyncEvent : GameEvent {
	public bool muteEvent = false;
	
	//To identify the character that needs to get a specific volume and mouthspeed for their lipsync
	public GameObject character;
	public string characterName;
	
	//The values that will be applied
	public float newVolume = 10f;
	public float newMouthSpeed = 10f;
	
	//The old values to be stored so that they can be switched back to their original values later
	private float currentVolume;
	private float currentMouthSpeed;
	
	public override void Reload ()
	{
		// Keeps characterName in step with the assigned object so that Play can find the character
		// by name when the reference is empty.
		if(character != null && character.name != null && character.name != characterName)
		{
			characterName = character.name;
		}
	}
	
	void Start()
	{
	}
	
	public override void Play()
	{
		// A paused sequence resuming plays its events again: the values kept for Stop stay.
		if(isPaused)
		{
			base.Play();
			return;
		}
		if(!muteEvent)
		{
			if(character == null)
			{	
				character = GameObject.Find(characterName);
			}
			
			//In theory, this should work through reference, since all we want is to change values of the Lipsync script.
			if(character != null && character.GetComponent<Lipsync>() != null)
			{
				// Captured before overwriting so Stop can restore the values the character had
				// before this event.
				currentVolume = character.GetComponent<Lipsync>().volume;
				currentMouthSpeed = character.GetComponent<Lipsync>().mouthBlendSpeed;
				
				character.GetComponent<Lipsync>().volume = newVolume;
				character.GetComponent<Lipsync>().mouthBlendSpeed = newMouthSpeed;
			}
		}	
		base.Play ();
	}
	
	public override void Stop ()
	{
		if
		(!muteEvent && character != null && character.GetComponent<Lipsync>() != null)
		{
			character.GetComponent<Lipsync>().volume = currentVolume;
			character.GetComponent<Lipsync>().mouthBlendSpeed = currentMouthSpeed;
		}
		base.Stop ();
	}
}
