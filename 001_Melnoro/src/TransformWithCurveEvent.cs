/*
 * Moves and turns an object toward a marker over the event's duration, with the shape of the
 * motion set by AnimationCurves. Play resolves the object and marker, records the start position
 * and rotation, and can cross-fade a locomotion animation. UpdateState advances a time value,
 * divides it by the duration in seconds and calls SetPositionRotation; Stop calls it once more
 * with a value of 1. Each position axis is start plus the start-to-marker offset times a weight
 * curve, plus an additive curve. Rotation can be made to take the long way round by adding or
 * subtracting 360 degrees.
 */
using UnityEngine;

[System.Serializable]
public class TransformWithCurveEventAdditiveTranslation {
	public AnimationCurve AddTrnXWeightCurve;
	public AnimationCurve AddTrnYWeightCurve;
	public AnimationCurve AddTrnZWeightCurve;
}

[System.Serializable]
public class TransformWithCurveEventAdditionalRotationCurves {
	public AnimationCurve RotXWeightCurve;
	public bool reverseRotationXDirection;
	public AnimationCurve RotZWeightCurve;
	public bool reverseRotationZDirection;
}

[System.Serializable]
public class TransformWithCurveEventPathVisualizer {
	
	public bool usePathVisualizer;

	public Color pathColor;
	
	public int markerCount = 25;
	public int largeMarkerEvery = 5;
	public float largeMarkerScale = 1.0f;
	public float smallMarkerScale = 0.5f;
	public float verticalOffset = 0.02f;
	
	[HideInInspector] public GameObject pathObj;
}

public class TransformWithCurveEvent : GameEvent{
	
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public enum argsEnum{None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8, EventArg9, EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15}
	public argsEnum objArgument;
	public GameObject transformMarker;
	public string transformMarkerName;
	public argsEnum transformMarkerArgument;
	
	public TransformWithCurveEventAdditiveTranslation AddTrnWeightCurves;
	
	/// <summary>
	/// The default weight curves ease from 0 to 1 across normalized time 0 to 1, so at the end the
	/// object reaches the marker's position and its Y angle.
	/// </summary>
	public AnimationCurve TrnXWeightCurve=AnimationCurve.EaseInOut(0.0f,0.0f,1.0f,1.0f);
	public AnimationCurve TrnYWeightCurve=AnimationCurve.EaseInOut(0.0f,0.0f,1.0f,1.0f);
	public AnimationCurve TrnZWeightCurve=AnimationCurve.EaseInOut(0.0f,0.0f,1.0f,1.0f);
	public AnimationCurve RotYWeightCurve=AnimationCurve.EaseInOut(0.0f,0.0f,1.0f,1.0f);
	

	public TransformWithCurveEventAdditionalRotationCurves RotXZWeightCurves;

	public bool useAllRotationCurves;

	public AnimationCurve AddRotYWeightCurve;
	
	/// <summary>
	/// When set, 360 degrees are added or subtracted from the target Y angle so the turn runs the
	/// other way round.
	/// </summary>
	public bool reverseRotationDirection;
	
	public bool useTargetRotation;

	public bool useLocalRotation;
	
	[HideInInspector] public Vector3 startPosition;
	[HideInInspector] public Vector3 startRotation;
	
	[HideInInspector] public Vector3 endRotation;
	
    [HideInInspector] public Vector3 tempPosition;

	[HideInInspector] public Vector3 tempRotation;

	[HideInInspector] public float finalRotationOffset;

	[HideInInspector] public float finalRotationXOffset;

	[HideInInspector] public float finalRotationZOffset;
	
	[HideInInspector] public Vector3 distance;
	
	public Vector3 targetRotation = Vector3.zero;
	
	[HideInInspector] public float currentTime;
	[HideInInspector] public float normalizedTime;
	
	[HideInInspector] public float totalTime;
	
	public bool isLeftTurn;
	public bool isRightTurn;
	
	/// <summary>
	/// When set, Start saves the object's rotation once, and each Play starts turning from that
	/// saved rotation instead of the current one.
	/// </summary>
	public bool storeStartRotation;
	public Vector3 storedStartRotation = Vector3.zero;
	
	public TransformWithCurveEventPathVisualizer pathVisualizer;
	
	void Start () {

		if(!muteEvent){
			if(!obj){
				obj = GameObject.Find(objName);
			}
			
			if(storeStartRotation == true){
				if(obj != null){
					if(useLocalRotation){
						storedStartRotation = obj.transform.localEulerAngles;
					}else{
						storedStartRotation = obj.transform.eulerAngles;
					}
				}
			}
		}
	}
	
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
			
			if(!isPaused){
				currentTime = 0.0f;
			}
			// Only the minutes, seconds and milliseconds parts are summed; for example, 1 min 2 s
			// 500 ms gives 62.5 seconds.
			totalTime =(float)duration.Milliseconds;
			totalTime = totalTime/1000.0f + (float)duration.Seconds + ((float)duration.Minutes * 60.0f);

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
			
				// When resuming from a pause, the recorded start and currentTime are kept so the
				// motion goes on from where it stopped.
				if(!isPaused){
					startPosition = obj.transform.position;

					if(storeStartRotation == true){
						startRotation = storedStartRotation;
					}else{
						if(useLocalRotation){
							startRotation = obj.transform.localEulerAngles;
						}else{
							startRotation = obj.transform.eulerAngles;
						}
					}

					distance = transformMarker.transform.position - startPosition;
				
					// If the object has CharacterProperties with a current locomotion group, that
					// group is cross-faded in over 0.5 seconds.
					if(obj.GetComponent<CharacterProperties>() != null && obj.GetComponent<CharacterProperties>().currentLocomotionGroup != null){
						obj.GetComponent<Animation>().CrossFade(obj.GetComponent<CharacterProperties>().currentLocomotionGroup,0.5f);
					}
				}
			}
			
			// Only one preview object is created per event; it is kept in pathObj and reused on
			// later plays.
			if(pathVisualizer.usePathVisualizer == true){
				if(pathVisualizer.pathObj == null){
					PathInstantiate();
				}
			}
		}
		
		base.Play();
	}
	
	public override void UpdateState(){
		if(!muteEvent){
			if(obj && transformMarker){
				if(time.TotalMilliseconds > 0.0f){
					
					// Time builds up frame by frame from Time.deltaTime, not from the event's own
					// time value, so normalizedTime can go past 1 before Stop sets it to 1.
					currentTime += Time.deltaTime;
					normalizedTime = currentTime/totalTime;
					
					SetPositionRotation(normalizedTime);
				}
			}
		}
	}
	
	public override void Stop(){
		if(!muteEvent){
			if(obj && transformMarker){
				//just for the last time to ensure we are always at the endpoint
				normalizedTime = 1.0f;
				SetPositionRotation(normalizedTime);
			}
		}
		
		base.Stop();
	}
	
	private void SetPositionRotation(float inNormalizedTime){

		// The marker's current position is read on every call, so a moving marker is followed.
		// Example: start x 0, marker x 10, weight 0.5 and additive 0 give x 5.
		tempPosition.x = startPosition.x+(transformMarker.transform.position.x-startPosition.x)*
								TrnXWeightCurve.Evaluate(inNormalizedTime)+AddTrnWeightCurves.AddTrnXWeightCurve.Evaluate(inNormalizedTime);
		tempPosition.y = startPosition.y+(transformMarker.transform.position.y-startPosition.y)*
								TrnYWeightCurve.Evaluate(inNormalizedTime)+AddTrnWeightCurves.AddTrnYWeightCurve.Evaluate(inNormalizedTime);
		tempPosition.z = startPosition.z+(transformMarker.transform.position.z-startPosition.z)*
								TrnZWeightCurve.Evaluate(inNormalizedTime)+AddTrnWeightCurves.AddTrnZWeightCurve.Evaluate(inNormalizedTime);

		if(useLocalRotation){
			// Example: start Y 10 and target Y 350 with reverse set gives an offset of -360, so
			// the turn sweeps to -10 (a turn of 20 degrees) rather than 340 degrees.
			if(transformMarker.transform.localEulerAngles.y > startRotation.y && reverseRotationDirection){
				finalRotationOffset = -360;
			} else if (transformMarker.transform.localEulerAngles.y < startRotation.y && reverseRotationDirection){
				finalRotationOffset = 360;
			}else{
				finalRotationOffset = 0;
			}

			if(transformMarker.transform.localEulerAngles.x > startRotation.x && RotXZWeightCurves.reverseRotationXDirection){
				finalRotationXOffset = -360;
			}else if(transformMarker.transform.localEulerAngles.x < startRotation.x && RotXZWeightCurves.reverseRotationXDirection){
				finalRotationXOffset = 360;
			}else{
				finalRotationXOffset = 0;
			}

			if(transformMarker.transform.localEulerAngles.z > startRotation.z && RotXZWeightCurves.reverseRotationZDirection){
				finalRotationZOffset = -360;
			}else if (transformMarker.transform.localEulerAngles.z < startRotation.z && RotXZWeightCurves.reverseRotationZDirection){
				finalRotationZOffset = 360;
			}else{
				finalRotationZOffset = 0;
			}
			
			// The offsets above are always computed from the marker's angles, even when
			// targetRotation supplies the end angles.
			if(useTargetRotation){
				endRotation = targetRotation;
			}else{
				endRotation = transformMarker.transform.localEulerAngles;
			}
				
			tempRotation.y = startRotation.y+(endRotation.y+finalRotationOffset-startRotation.y)*
								RotYWeightCurve.Evaluate(inNormalizedTime) + AddRotYWeightCurve.Evaluate(inNormalizedTime);

			// Without this flag, tempRotation.x and z keep whatever values they had before, zero
			// at first.
			if(useAllRotationCurves){
				tempRotation.x = startRotation.x+(endRotation.x + finalRotationXOffset-startRotation.x)*
									RotXZWeightCurves.RotXWeightCurve.Evaluate(inNormalizedTime);
				
				tempRotation.z = startRotation.z+(endRotation.z + finalRotationZOffset-startRotation.z)*
									RotXZWeightCurves.RotZWeightCurve.Evaluate(inNormalizedTime);
			}

			obj.transform.localEulerAngles = tempRotation;
		}else{
			// World mode only interpolates Y; x and z of tempRotation are not written here, so
			// they keep their previous values.
			if(transformMarker.transform.eulerAngles.y > startRotation.y && reverseRotationDirection){
				finalRotationOffset = -360;
			} else if (transformMarker.transform.eulerAngles.y < startRotation.y && reverseRotationDirection){
				finalRotationOffset = 360;
			}else{
				finalRotationOffset = 0;
			}
			
			// isLeftTurn and isRightTurn are checked after the reverse flag and replace its offset
			// when their conditions hold.
			if(transformMarker.transform.eulerAngles.y > startRotation.y && isLeftTurn){
				finalRotationOffset = -360;
			} else if (transformMarker.transform.eulerAngles.y < startRotation.y && isRightTurn){
				finalRotationOffset = 360;
			}

			tempRotation.y = startRotation.y+(transformMarker.transform.eulerAngles.y+finalRotationOffset-startRotation.y)*
								RotYWeightCurve.Evaluate(inNormalizedTime) + AddRotYWeightCurve.Evaluate(inNormalizedTime);

			obj.transform.eulerAngles = tempRotation;
		}

		// The position is set after the rotation, using the values computed at the top of this
		// method.
		obj.transform.position = tempPosition;
	}
	
	/// <summary>
	/// Creates the "PathVisualizers" group object if it is missing, loads the visualizer prefab
	/// from Resources and points its PathVisualizer at this event. The instance is then named after
	/// this event's transform and placed under the group.
	/// </summary>
	private void PathInstantiate(){	
		Debug.Log("Instantiating Path");
		
		if(GameObject.Find("PathVisualizers") == null){
			GameObject grp = new GameObject("PathVisualizers");
		}
			
		pathVisualizer.pathObj = Instantiate(Resources.Load("DynamicLoad/Tools/PathVisualizer"),new Vector3(0f, 0f, 0f),Quaternion.identity) as GameObject;
		pathVisualizer.pathObj.GetComponent<PathVisualizer>().trackingEvent = this;
		pathVisualizer.pathObj.name = "PathVisualizer_" + transform.name;
		pathVisualizer.pathObj.transform.parent = GameObject.Find("PathVisualizers").transform;
	}

}
