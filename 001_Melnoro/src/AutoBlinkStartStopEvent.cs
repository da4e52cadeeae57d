using UnityEngine;

public class AutoBlinkStartStopEvent : GameEvent
{
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
	public bool autoblinkAllowed = true;
   
    /// <summary>
    /// Keeps objName in step with an assigned object.
    /// </summary>
    public override void Reload()
	{  
		if(obj){
			if(obj.name != objName){
				objName = (obj.name);
			}
		}
	}
	
	/// <summary>
	/// Play individual event - overrides base
	/// </summary>
     public override void Play()
	{	      	
		// Looks up by name only when no object is assigned. The object must carry
		// CharacterProperties. StartBlink and StopBlink check this flag before each blend.
		if(!muteEvent){	
			if(!obj){
				obj = GameObject.Find(objName);
			}
		    
			if(!obj){
				Debug.LogError("Couldn't find " + objName + " for BlinkEvent!");			
			} else {
				obj.GetComponent<CharacterProperties>().autoblinkAllowed = autoblinkAllowed;
			}
		}
		base.Play();
	}
	
	/// <summary>
	/// Update event state - overrides base
	/// </summary>	
	public override void UpdateState()
	{		
		
	}

	/// <summary>
	/// Handles stopping an individual event - overrides base
	/// </summary>
	public override void Stop()
	{	
		base.Stop();
	}
}
