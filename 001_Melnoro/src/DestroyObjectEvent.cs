using UnityEngine;

public class DestroyObjectEvent : GameEvent
{
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
   
	/// <summary>
	/// Keeps objName in step with an assigned object.
	/// </summary>
	public override void Reload()
	{ 
		if(obj){
			if(obj.name != null && obj.name != objName){
				objName = (obj.name);
			}
		}
	}
	
	/// <summary>
	/// This event needs to be initialized on non repeatable events, otherwise it can't find the named object as intended. Credits page is example.
	/// <summary>
	public void Start(){
		if(!muteEvent && !obj){
			obj = GameObject.Find(objName);
		} 
	}

	/// <summary>
	/// Play individual event - overrides base
	/// </summary>
	public override void Play()
	{
		if(!muteEvent){
			// Always looks up by name again, replacing any assigned object. GameObject.Find
			// returns only active objects, so an inactive or already removed object is skipped.
			// Destroy takes effect at the end of the frame.
			obj = GameObject.Find(objName);
	    
		    if(obj){
		        Destroy(obj);			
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
