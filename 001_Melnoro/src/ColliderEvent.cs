/*
 * Enables or disables the Collider on a target object when the event plays. The target is resolved
 * from a reference, a stored name or a GlobalContext argument. If a parent object also resolves,
 * the target is then searched for by name inside that parent's hierarchy. Reload copies the
 * referenced objects' names into the name fields.
 */
using UnityEngine;
using System;

public class ColliderEvent : GameEvent
{
	public bool muteEvent = false;
	public GameObject colliderObject;
	public string colliderObjectName;
	public argsEnum colliderObjectArgument;
	public GameObject parentObj;
	public string parentObjName;
	public argsEnum parentArgument;
	public bool enableCollider = false;
	public enum argsEnum{
        None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8,
        EventArg9, EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15
    }
   
    public override void Reload()
	{ 
		if(colliderObject){
			if(colliderObject.name != colliderObjectName){
				colliderObjectName = (colliderObject.name);
			}
		}
		if(parentObj){
			if(parentObj.name != parentObjName){
				parentObjName = (parentObj.name);
			}
		}
	}
	
	/// <summary>
	/// This event needs to be initialized when non-repeatable, otherwise it can't find the named object as intended. Credits page is example.
	/// <summary>
	public void Start(){
		if(!muteEvent && colliderObjectName != null){
			colliderObject = GameObject.Find(colliderObjectName);
		} 
	}

	/// <summary>
	/// Play individual event - overrides base
	/// </summary>
	public override void Play()
	{
		if(!muteEvent){
			// if arguments and set then use this or use pre-defined object
			if(colliderObject==null && GameObject.Find(colliderObjectName)!=null && colliderObjectArgument.ToString().Equals("None")) {
				colliderObject = GameObject.Find(colliderObjectName);
			}
			
			// A name taken from GlobalContext replaces both the reference and colliderObjectName,
			// and the parent search below uses that updated name.
			if (!colliderObjectArgument.ToString().Equals("None")) {				
				colliderObjectName = PosScript.GlobalContext.Get<String>(colliderObjectArgument.ToString());
				colliderObject = GameObject.Find(colliderObjectName);
			}
			
			// The parent is resolved the same way, independently of the collider target.
			if(parentObj==null && GameObject.Find(parentObjName)!=null && parentArgument.ToString().Equals("None")) {
				parentObj = GameObject.Find(parentObjName);
			}
			
			if (!parentArgument.ToString().Equals("None")) {				
				parentObjName = PosScript.GlobalContext.Get<String>(parentArgument.ToString());
				parentObj = GameObject.Find(parentObjName);
			}
			
			// GetComponentsInChildren includes the parent itself. Every Transform named
			// colliderObjectName is checked, and the last match wins, replacing any target
			// resolved above.
			if(parentObj){
				Transform[] transArr = parentObj.transform.GetComponentsInChildren<Transform>();
			    foreach(Transform thisObj in transArr)
                {   			      
                    if(thisObj.name == colliderObjectName){
						colliderObject = thisObj.gameObject;
					}
                }   
			}			
								
			// With no target nothing changes. Otherwise the collider's enabled state is set to
			// enableCollider, so the same event can switch it either way.
			if(colliderObject){				
				if(enableCollider){
					colliderObject.GetComponent<Collider>().enabled = true;
				} else {
					colliderObject.GetComponent<Collider>().enabled = false;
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
