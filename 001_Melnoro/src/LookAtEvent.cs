using UnityEngine;

/// <summary>
/// Moves the character's own "&lt;characterName&gt;LookAtCube" onto a target while playing and
/// returns it beside the character on Stop. The character follows the cube while
/// CharacterProperties.followCube is true.
/// </summary>
public class LookAtEvent : GameEvent
{
	public bool muteEvent = false;
	public Transform character;
	public string characterName;
	public Transform target;
	public string targetName;
	public GameObject lookTarget;
	public bool stopTrackingAtEnd;
	
	public float offsetX = 0.0f;
	public float offsetY = 0.0f;
	public float offsetZ = 0.0f;
	
	public float doneOffsetX = 0.0f;
	public float doneOffsetY = 0.0f;
	public float doneOffsetZ = 0.0f;
	
	public bool lookAtEventPlaying = false;
	
	private bool skipping  = false;
	
	public override void Reload ()
	{
		if(character && character.name != characterName)
		{
			characterName = character.name;
		}
		
		if(target && target.name != targetName)
		{
			targetName = target.name;
		}
	}
	
	public void Start()
	{
		if(!muteEvent)
		{
			if(!character && GameObject.Find(characterName) != null)
			{	
				character = GameObject.Find(characterName).transform;
			}
			if(!target && GameObject.Find(targetName) != null)
			{
				target = GameObject.Find(targetName).transform;
			}
		
			lookTarget = GameObject.Find(characterName + "LookAtCube");
			
			// A name ending in WithLocomotion falls back to the object without that suffix, e.g.
			// "XWithLocomotion" to "X".
			if (!target && targetName != null && targetName.EndsWith("WithLocomotion")) {
				target = GameObject.Find(targetName.Replace("WithLocomotion", string.Empty)).transform;
			}
		}
	}
	
	public override void Play()
	{	
		// Refers to the specific character's cube, all characters have their own cube that holds look at parameters for them.
		lookTarget = GameObject.Find(characterName + "LookAtCube");
		
		if(!muteEvent && lookTarget != null)
		{
			lookAtEventPlaying = true;
			lookTarget.transform.position = target.position;
			//makes sure that the characters try to track just their bodypart and not their entirety
			lookTarget.transform.parent = target; 
			
			// Characters parented directly under "Characters" get the cube raised 1.5 units above
			// their pivot.
			if(target.tag == "NPC" || target.tag == "Player")
			{
				if(target.transform.parent != null && target.transform.parent.name == "Characters")
				{
					lookTarget.transform.position = new Vector3(lookTarget.transform.position.x, lookTarget.transform.position.y + 1.5f, lookTarget.transform.position.z);
				}
			}
			
			// Offsets are in world space and are added after the 1.5 raise.
			if(offsetX != 0 || offsetY != 0 || offsetZ != 0)
			{
				lookTarget.transform.position = new Vector3(lookTarget.transform.position.x + offsetX, lookTarget.transform.position.y + offsetY, lookTarget.transform.position.z + offsetZ);
			}
			
			character.GetComponent<CharacterProperties>().followCube = true;
		}
		
		base.Play();
	}
	
	// called from CutsceneEventLink, this avoids the cosntant default stop position changes if we are 
	// advancing/skipping/ending the sequence.
	public void StopEarly()
	{
		Stop();
		// skipping is set after Stop has run, so this call still resets the cube. Later Stop calls
		// then leave it where it is.
		skipping = true;
	}
	
	public override void Stop()
	{
		if(!muteEvent && lookTarget != null && !skipping)
		{
			lookAtEventPlaying = false;
			//makes sure it's back to where it should be
			//this is extremely important, as it will prevent improper looking around for subsequent sequences. 
			lookTarget.transform.parent = character.transform; 
			lookTarget.transform.position = character.transform.position;
			// The resting spot is 1.5 up and 0.5 forward in the character's local space.
			// doneOffsets then shift it in world space.
			lookTarget.transform.localPosition = new Vector3(0.0f, 1.5f, 0.5f);
			
			if(doneOffsetX != 0 || doneOffsetY != 0 || doneOffsetZ != 0)
			{
				lookTarget.transform.position = new Vector3(lookTarget.transform.position.x + doneOffsetX, lookTarget.transform.position.y + doneOffsetY, lookTarget.transform.position.z + doneOffsetZ);
			}
			
			// Without stopTrackingAtEnd the character keeps following the cube at its resting
			// spot.
			if(stopTrackingAtEnd)
			{
				character.GetComponent<CharacterProperties>().followCube = false;
			}
		}
		base.Stop(); 
	}
}
