/*
 * Moves a scene object onto a marker object when the event plays, and can also turn it to the
 * marker's rotation. The object and the marker are each either direct references or names resolved
 * with GameObject.Find. Those names can come from the string keys "EventArg1" to "EventArg12" in
 * PosScript.GlobalContext, picked by the ArgsNames and ArgsMarkerNames enums. Before the position
 * is set, the object's leg animator, path follower, head look target, navmesh coroutines and
 * walking state are handled. Reload writes the current reference names back into the name strings
 * so the name lookup finds the same objects later.
 */
using UnityEngine;

public class TeleportEvent : GameEvent{
	
	/// <summary>
	/// When true, Play and Stop do nothing of their own, but they still call the base GameEvent
	/// methods.
	/// </summary>
	public bool muteEvent;
	/// <summary>
	/// A set reference is kept unless an argument is selected; objName is only looked up when this
	/// is empty or an argument is in use.
	/// </summary>
	public GameObject obj;
	public string objName;
	public GameObject teleportMarker;
	public string teleportMarkerName;
	
	/// <summary>
	/// Rotation matching runs even when the object is already within the minimum distance, and Stop
	/// applies it once more.
	/// </summary>
	public bool matchRotationOfTeleportMarker = true;
	
	/// <summary>
	/// Only when this is true is the LegAnimator switched off around each position or rotation
	/// change and switched back on afterwards.
	/// </summary>
	public bool adjustLegAnimator;
	
	private bool usingArg;
	
	private bool usingMarkerArg;
	
	/// <summary>
	/// Chooses which "EventArgN" context key supplies the object name; None leaves objName as
	/// configured.
	/// </summary>
	public enum ArgsEnum{
		None,
		Arg1,
		Arg2,
		Arg3,
		Arg4,
		Arg5,
		Arg6,
		Arg7,
		Arg8,
		Arg9,
		Arg10,
		Arg11,
		Arg12
	}
		
	public ArgsEnum ArgsNames;
	
	/// <summary>
	/// Play sets these flags from ArgsNames, and this class never sets them back to false, so a
	/// flag stays true on every later Play.
	/// </summary>
	private bool argument1;
	private bool argument2;
	private bool argument3;
	private bool argument4;
	private bool argument5;
	
	private bool argument6;
	
	private bool argument7;
		
	private bool argument8;
	
	private bool argument9;
	
	private bool argument10;
	
	private bool argument11;
	
	private bool argument12;
	
	/// <summary>
	/// Same scheme as ArgsEnum, but the chosen "EventArgN" key supplies teleportMarkerName instead.
	/// </summary>
	public enum ArgsMarkerEnum{
		None,
		Argument1,
		Argument2,
		Argument3,
		Argument4,
		Argument5,
		Argument6,
		Argument7,
		Argument8,
		Argument9,
		Argument10,
		Argument11,
		Argument12
	}
		
	public ArgsMarkerEnum ArgsMarkerNames;
	
	private bool argumentMarker1;
	private bool argumentMarker2;
	private bool argumentMarker3;
	private bool argumentMarker4;
	private bool argumentMarker5;
	
	private bool argumentMarker6;
	
	private bool argumentMarker7;
		
	private bool argumentMarker8;
	
	private bool argumentMarker9;
	
	private bool argumentMarker10;
	
	private bool argumentMarker11;
	
	private bool argumentMarker12;

    /// <summary>
    /// When false, Play sets the threshold back to the fixed 0.1 each time it runs.
    /// </summary>
    public bool useCustomMinimumDistance;

    public float customMinimumDistance = 0.0001f;
	
	private float distanceToMarker;

	/// <summary>
	/// Working threshold that Play sets on every run; the object only moves when it is farther than
	/// this from the marker.
	/// </summary>
	private float minimumDistanceToMarker = 0.1f;
	
	/// <summary>
	/// Keeps the name strings in step with the assigned references, so a later GameObject.Find by
	/// name resolves the same objects.
	/// </summary>
	public override void Reload(){
		if(obj){
			if(obj.name != null){
				if(obj.name != objName){
					objName = obj.name;
				}
			}
		}
		
		if(teleportMarker){
			if(teleportMarker.name != null){
				if(teleportMarker.name != teleportMarkerName){
					teleportMarkerName = teleportMarker.name;
				}
			}
		}
	}
		
	void Start () {
	}
	
	public override void Play(){
		
		if(!muteEvent){
			// Turns the inspector choice into the matching argumentN flag; None only clears
			// usingArg.
			switch(ArgsNames){
				
				case ArgsEnum.None:
					usingArg = false;
				break;
				case ArgsEnum.Arg1:
					argument1 = true;	
				break;
				case ArgsEnum.Arg2:
					argument2 = true;	
				break;
				case ArgsEnum.Arg3:
					argument3 = true;	
				break;
				case ArgsEnum.Arg4:
					argument4 = true;	
				break;
				case ArgsEnum.Arg5:
					argument5 = true;	
				break;
				case ArgsEnum.Arg6:
					argument6 = true;	
				break;
				case ArgsEnum.Arg7:
					argument7 = true;	
				break;
				case ArgsEnum.Arg8:
					argument8 = true;	
				break;
				case ArgsEnum.Arg9:
					argument9 = true;	
				break;
				case ArgsEnum.Arg10:
					argument10 = true;	
				break;
				case ArgsEnum.Arg11:
					argument11 = true;	
				break;
				case ArgsEnum.Arg12:
					argument12 = true;	
				break;
			}
			
			// If any argument flag is true, whether it was set now or on an earlier Play, the
			// object name comes from the context.
			if(argument1 == true ||
				argument2 == true ||
				argument3 == true ||
				argument4 == true ||
				argument5 == true ||
				argument6 == true ||
				argument7 == true ||
				argument8 == true ||
				argument9 == true ||
				argument10 == true ||
				argument11 == true ||
				argument12 == true){
			
				usingArg = true;			
			}
			
			if(usingArg == true){
				
				// The checks run in order, so when several flags are true the highest-numbered key
				// decides objName.
				if(argument1 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg1");
				}
			
				if(argument2 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg2");
				}
			
				if(argument3 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg3");
				}
			
				if(argument4 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
			
				if(argument5 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg5");
				}
			
				if(argument6 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg6");
				}
			
				if(argument7 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg7");
				}
			
				if(argument8 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg8");
				}
			
				if(argument9 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg9");
				}
			
				if(argument10 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg10");
				}
			
				if(argument11 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg11");
				}
			
				if(argument12 == true){
					objName = PosScript.GlobalContext.Get<string>("EventArg12");
				}
			}
			
			// When an argument is in use the object is looked up again on every Play, because the
			// context name can change between plays; otherwise it is looked up only if no
			// reference is set.
			if(!obj || usingArg == true){
				obj = GameObject.Find(objName);
			}	
			
			switch(ArgsMarkerNames){
				
				case ArgsMarkerEnum.None:
					usingMarkerArg = false;
				break;
				case ArgsMarkerEnum.Argument1:
					argumentMarker1 = true;	
				break;
				case ArgsMarkerEnum.Argument2:
					argumentMarker2 = true;	
				break;
				case ArgsMarkerEnum.Argument3:
					argumentMarker3 = true;	
				break;
				case ArgsMarkerEnum.Argument4:
					argumentMarker4 = true;	
				break;
				case ArgsMarkerEnum.Argument5:
					argumentMarker5 = true;	
				break;
				case ArgsMarkerEnum.Argument6:
					argumentMarker6 = true;	
				break;
				case ArgsMarkerEnum.Argument7:
					argumentMarker7 = true;	
				break;
				case ArgsMarkerEnum.Argument8:
					argumentMarker8 = true;	
				break;
				case ArgsMarkerEnum.Argument9:
					argumentMarker9 = true;	
				break;
				case ArgsMarkerEnum.Argument10:
					argumentMarker10 = true;	
				break;
				case ArgsMarkerEnum.Argument11:
					argumentMarker11 = true;	
				break;
				case ArgsMarkerEnum.Argument12:
					argumentMarker12 = true;	
				break;
			}
			
			if(argumentMarker1 == true ||
				argumentMarker2 == true ||
				argumentMarker3 == true ||
				argumentMarker4 == true ||
				argumentMarker5 == true ||
				argumentMarker6 == true ||
				argumentMarker7 == true ||
				argumentMarker8 == true ||
				argumentMarker9 == true ||
				argumentMarker10 == true ||
				argumentMarker11 == true ||
				argumentMarker12 == true){
			
				usingMarkerArg = true;			
			}
			
			if(usingMarkerArg == true){
				
				if(argumentMarker1 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg1");
				}
			
				if(argumentMarker2 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg2");
				}
			
				if(argumentMarker3 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg3");
				}
			
				if(argumentMarker4 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
			
				if(argumentMarker5 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg5");
				}
			
				if(argumentMarker6 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg6");
				}
			
				if(argumentMarker7 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg7");
				}
			
				if(argumentMarker8 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg8");
				}
			
				if(argumentMarker9 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg9");
				}
			
				if(argumentMarker10 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg10");
				}
			
				if(argumentMarker11 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg11");
				}
			
				if(argumentMarker12 == true){
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg12");
				}
			}

		    // Example: with useCustomMinimumDistance set and 0.0001 entered, a gap of 0.05 still
		    // counts as far enough to teleport, while the default 0.1 would skip the move.
		    if(useCustomMinimumDistance) {
                minimumDistanceToMarker = customMinimumDistance;
		    }
            else {
			    minimumDistanceToMarker = 0.1f;
            }
			
			// The marker is resolved by the same rule as the object: looked up again whenever an
			// argument is used, or whenever the reference is empty.
			if(!teleportMarker || usingMarkerArg == true){
				teleportMarker = GameObject.Find(teleportMarkerName);
			}
			
			if(obj && teleportMarker){
				
				// Example: a distance of 0.05 with the default 0.1 threshold skips the move block,
				// but the rotation block below still runs.
				distanceToMarker = Vector3.Distance(obj.transform.position, teleportMarker.transform.position);
				
				if(distanceToMarker > minimumDistanceToMarker){
					
					if(obj.GetComponent<LegAnimator>() != null && adjustLegAnimator == true){
						obj.GetComponent<LegAnimator>().enabled = false;
					}
					
					// Clears the walking and following flags so the path controller no longer
					// drives the object after it has moved.
					if(obj.GetComponent<PathFromCurveController>() != null){
						obj.GetComponent<PathFromCurveController>().isWalking = false;
						obj.GetComponent<PathFromCurveController>().isFollowing = false;
					}
					
					// Points the head look back at its default target.
					if(obj.GetComponent<HeadLookControllerAdvanced>() != null){
						obj.GetComponent<HeadLookControllerAdvanced>().targetObject = obj.GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
					}
					
					obj.transform.position = teleportMarker.transform.position;
					// Objects tagged Player have the coroutines of their click navmesh controller
					// stopped after the jump; NPCs have theirs stopped only if they carry the NPC
					// controller.
					if (obj.tag == "Player") {
						obj.GetComponent<ClickCharacterNavMeshController>().StopAllCoroutines();
					}
					if (obj.tag == "NPC" && obj.GetComponent<NPCNavMeshController>() != null) {
						obj.GetComponent<NPCNavMeshController>().StopAllCoroutines();
					}
					// Both Player and NPC objects then get PosNaviHelper.StopWalking.
					if (obj.tag == "Player" || obj.tag == "NPC") {
						PosNaviHelper.StopWalking(obj);
					}
					
					if(obj.GetComponent<LegAnimator>() != null && adjustLegAnimator == true){
						obj.GetComponent<LegAnimator>().enabled = true;
					}
					
					if(!obj){
						Debug.Log("This event " + gameObject.name + " in this sequence " + transform.parent.gameObject.name + " has no object currently assigned");
					}
					
					if(!teleportMarker){
						Debug.Log("This event " + gameObject.name + " in this sequence " + transform.parent.gameObject.name + " has no teleport marker currently assigned");
					}

				}
				
				// The leg animator is off only for the rotation assignment itself and is turned
				// back on right after it.
				if(matchRotationOfTeleportMarker == true){
					
					if(obj.GetComponent<LegAnimator>() != null && adjustLegAnimator == true){
						obj.GetComponent<LegAnimator>().enabled = false;
					}
					
					obj.transform.rotation = teleportMarker.transform.rotation;
					
					if(obj.GetComponent<LegAnimator>() != null && adjustLegAnimator == true){
						obj.GetComponent<LegAnimator>().enabled = true;
					}
				}
			}
		}
		
		// The base Play runs even when the event is muted or when the object or marker could not
		// be found.
		base.Play();
	}
	
	/// <summary>
	/// Sets the marker's rotation again when the event stops, using whatever references Play left
	/// in obj and teleportMarker.
	/// </summary>
	public override void Stop(){
				
		if(!muteEvent){
			if(obj){
				if(teleportMarker){
					if(matchRotationOfTeleportMarker == true){
						obj.transform.rotation = teleportMarker.transform.rotation;
					}
				}
			}
		}
		
		base.Stop();
	}
}
