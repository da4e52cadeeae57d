/*
 * Moves an object in a straight line from where it stands to a marker over the event's duration.
 * Play resolves the object and marker, either from fixed references and names or from an
 * "EventArgN" context key. It records the start point and offset, and UpdateState moves the object
 * a linear share of that offset on every update.
 */
using UnityEngine;

public class TransformEvent : GameEvent{
	
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public enum argsEnum{None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8, EventArg9, EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15}
	public argsEnum objArgument;
	public GameObject transformMarker;
	public string transformMarkerName;
	public argsEnum transformMarkerArgument;
	
	void Start () {

		if(!muteEvent){
		
			if(!obj){
				obj = GameObject.Find(objName);
			}
		}
	}
	
	public Vector3 destination;
	private Vector3 startPosition;
	private Vector3 distance;
	public Vector3 tmp = new Vector3(0.0f,0.0f,0.0f);
	
	public override void Reload(){
		
		if(obj){
			if(obj.name != null){
				if(obj.name != objName){
					objName = obj.name;
				}
			}
		
			if(transformMarker){
				if(transformMarker.name != null){
					if(transformMarker.name != transformMarkerName){
						transformMarkerName = transformMarker.name;
					}
				}
			}
		}
	}
	
	public override void Play(){
		
		if(!muteEvent){
			// The enum's name is used directly as the context key, so EventArg3 reads "EventArg3";
			// with any argument chosen, the object is looked up again on every Play.
			if(!obj && objArgument.ToString().Equals("None")){
				obj = GameObject.Find(objName);
			}

			if(!objArgument.ToString().Equals("None")){
				objName = PosScript.GlobalContext.Get<string>(objArgument.ToString());
				obj = GameObject.Find(objName);
			}
			
			if(!obj){
				Debug.LogWarning("Unable to set character for transform event " + gameObject.name + " in sequence " + transform.parent.name);
			}
			
			if(!transformMarker && transformMarkerArgument.ToString().Equals("None")){
				transformMarker = GameObject.Find(transformMarkerName);
			}
			
			if(!transformMarkerArgument.ToString().Equals("None")){
				transformMarker = GameObject.Find(PosScript.GlobalContext.Get<string>(transformMarkerArgument.ToString()));
			}
			
			if(!transformMarker){
				Debug.LogWarning("Unable to find a destination marker for transform event " + gameObject.name + " in sequence " + transform.parent.name);
			}

			if(obj && transformMarker){
			
				// After a pause, Play keeps the old start and offset, so the move goes on along
				// the same line.
				if(!isPaused){
					startPosition = obj.transform.position;
					distance = transformMarker.transform.position - startPosition;
				}
			}
		}
		
		base.Play();
	}
	
	public override void UpdateState(){
		if(!muteEvent){
			if(obj){
				// Nothing moves while time is zero; once time reaches duration the object is
				// placed exactly on the end point.
				if(time.TotalMilliseconds > 0.0f){
					if(time>= duration){
						obj.transform.position = startPosition + distance;
					}
					else{
						// The share moved is elapsed time over duration; for example, 500 ms into
						// a 2000 ms event the object is at start plus 0.25 of the offset.
						obj.transform.position = startPosition + distance*(float)(time.TotalMilliseconds/duration.TotalMilliseconds);
					}
				}
			}
		}
	}
	
	public override void Stop(){
		base.Stop();
	}
}
