using UnityEngine;
using System;

public class BlinkEvent : GameEvent
{
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
	[HideInInspector]
	public GameObject currentObj;
    public bool objNaturalBlinkAllowed = false;
    public float blinkWeight = 1.0f;
    public float blinkStartSpeed = 0.05f;
    public float blinkStopSpeed = 0.05f;
    private bool previousAutoblinkAllowed = true;
   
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
      	
		if(!muteEvent){	
			// A cached target is replaced by obj when they differ. Otherwise the cached
			// target stays.
			if(currentObj && obj && currentObj != obj){					
				currentObj = null;							
			} 

			if(!currentObj){

				if(!obj){
					currentObj = GameObject.Find(objName);
				} else {
					currentObj = obj;
				}

			}	
				
			
			
			if(!currentObj){
				Debug.LogError("Couldn't find " + objName + " for BlinkEvent!");			
			} else {
				
				// Autoblink is switched off so the character's own cycle does not blend this clip
				// out. Stop sets it back to its earlier value.
				if(!objNaturalBlinkAllowed && currentObj.GetComponent<CharacterProperties>() != null){
                    previousAutoblinkAllowed = currentObj.GetComponent<CharacterProperties>().autoblinkAllowed;
                    currentObj.GetComponent<CharacterProperties>().autoblinkAllowed = false;
                }
						
                
                if(currentObj.GetComponent<Animation>().GetClip("Facial_EyesClosed")!=null) {
                    // Layer 50 matches CharacterProperties.SetBlink. ClampForever holds the last
                    // frame, keeping the eyes closed until Stop blends the weight back to 0.
                    currentObj.GetComponent<Animation>()["Facial_EyesClosed"].layer = 50;
                    currentObj.GetComponent<Animation>()["Facial_EyesClosed"].wrapMode = WrapMode.ClampForever;
                    currentObj.GetComponent<Animation>()["Facial_EyesClosed"].blendMode = AnimationBlendMode.Additive;
                    currentObj.GetComponent<Animation>().Blend("Facial_EyesClosed", blinkWeight, blinkStartSpeed);
                } else {
                    Debug.LogWarning(currentObj.name + " does not have a Facial_EyesClosed clip loaded");
                }
				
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
		if(!muteEvent){	      	
            if(currentObj){
                // Reopens with blinkStopSpeed and uses the same clip name as Play.
                currentObj.GetComponent<Animation>().Blend("Facial_EyesClosed", 0.0f, blinkStopSpeed);                    
            } 
            
            if(!objNaturalBlinkAllowed && currentObj && currentObj.GetComponent<CharacterProperties>() != null){
                currentObj.GetComponent<CharacterProperties>().autoblinkAllowed = previousAutoblinkAllowed;
            }
		}		
		base.Stop();
	}
}
