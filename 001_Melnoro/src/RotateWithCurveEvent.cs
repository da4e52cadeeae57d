/*
 * Turns an object about its vertical axis over the event's duration, with two animation curves
 * shaping the path. Play resolves the object and a marker that gives the goal yaw, either by
 * stored name or by a name read from the global context under the chosen argument, and then
 * records the starting angles. Each UpdateState call advances the timer and blends from the start
 * toward the marker's yaw. It then either sets the angle directly or swings the object around a
 * foot.
 */
using UnityEngine;
using System.Xml.Serialization;

public class RotateWithCurveEvent : GameEvent {	
	
	public enum argsEnum {
		None,
		EventArg1,
		EventArg2,
		EventArg3,
		EventArg4,
		EventArg5,
		EventArg6,
		EventArg7,
		EventArg8,
		EventArg9,
		EventArg10,
		EventArg11,
		EventArg12,
		EventArg13,
		EventArg14,
		EventArg15
	}
	
	public float speed                  = 1;
	
	public bool muteEvent               = false;
	public GameObject obj;
	public string objName;
	/// <summary>
	/// Any value other than None replaces objName with the string stored in the global context
	/// under that argument's name.
	/// </summary>
	public argsEnum objArgument;
	
	public GameObject transformMarker;
	public string transformMarkerName;
	public argsEnum transformMarkerArgument;
	
	public AnimationCurve RotYWeightCurve;
	public AnimationCurve AddRotYWeightCurve;
	public bool reverseRotationDirection;
	
	public bool	 useTargetFootSteps;
	public int currentFoot;
	public float stepCount;
	GameObject finalTargetObject;
	
	Vector3 startRotation;
	
	Vector3 tempPosition;
	Vector3 tempRotation;
	Vector3 previousRotation;
	
	float finalRotationOffset;
	
	float currentTime;
	float normalizedTime;
	float totalTime;
	
	public override void Reload() {
		if (obj)
		{ 
			if (obj.name != null && obj.name != objName)
				objName = obj.name;
			if (transformMarker && transformMarker.name != null && transformMarker.name != transformMarkerName)
				transformMarkerName = transformMarker.name;
		}
	}
	
	public  void Start() {
		if (!muteEvent) {
			if (!obj)
				obj = GameObject.Find(objName);
		}
	}
	
	public override void Play() {
		if (!muteEvent) {
			currentTime = 0;
			
			//Actual round of seconds to get the total time for each transition 
			totalTime = (float)duration.TotalSeconds;
			
			if (!obj && objArgument.ToString().Equals("None"))
				obj = GameObject.Find(objName);
			
			if (!objArgument.ToString().Equals("None")) 
			{				
				objName = PosScript.GlobalContext.Get<string>(objArgument.ToString());
				obj = GameObject.Find(objName);			
			}
			
			// A missing object or marker only logs a warning, and base.Play still runs.
			if (!obj) {
				Debug.LogWarning("Unable to set character for transform event " + gameObject.name + " in sequence " + transform.parent.name);
			}
				
			if (!transformMarker && transformMarkerArgument.ToString().Equals("None"))
				transformMarker = GameObject.Find(transformMarkerName);
					
			if (!transformMarkerArgument.ToString().Equals("None")) 
				transformMarker = GameObject.Find(PosScript.GlobalContext.Get<string>(transformMarkerArgument.ToString()));
			
			if (!transformMarker) {
				Debug.LogWarning("Unable to find a destination marker for transform event " + gameObject.name + " in sequence " + transform.parent.name);
			}
				
			// The start angles are taken only when both objects exist and the event is not paused.
			// A character with a locomotion group also crossfades into that animation over 0.5 s.
			if (obj && transformMarker && !isPaused) {
				startRotation = obj.transform.localEulerAngles;
				if (obj.GetComponent<CharacterProperties>() != null && obj.GetComponent<CharacterProperties>().currentLocomotionGroup != null)
					obj.GetComponent<Animation>().CrossFade(obj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
			}
		}
		base.Play();
	}

	public override void UpdateState() {
		if (!muteEvent) {
			if (obj)
			{
				//Timer
				currentTime += Time.deltaTime;
				// The value runs from 0 at Play to 1 once the elapsed time equals the duration,
				// and it is the input to both curves.
				normalizedTime = currentTime/totalTime;
				
				//Store previous rotation
				
				previousRotation = obj.transform.localEulerAngles;
				
				//If reverse rotation is activated and the goal is bigger than start, do
				if (transformMarker.transform.localEulerAngles.y > startRotation.y && reverseRotationDirection) 
				{		
					// Shifting the goal by a full turn makes the blend take the long way round.
					// With start 10° and marker 100°, the goal becomes -260°, so the object turns
					// -270° instead of +90°.
					finalRotationOffset = -360;
				}			
				//If reverse rotation is activated and the goal is smaller than start, do
				else if (transformMarker.transform.localEulerAngles.y < startRotation.y && reverseRotationDirection) 
				{
					finalRotationOffset = 360;
				}
				else
					finalRotationOffset = 0;
				
				// Each update needs a LegAnimator on the object. Foot 0 selects the left target
				// foot, and any other value selects the right.
				currentFoot = obj.GetComponent<LegAnimator>().currentActiveFoot;
				
				if (useTargetFootSteps) {
					if (currentFoot == 0)
						finalTargetObject = obj.GetComponent<TurnAroundPivot>().targetFootLeft;
						
					else
						finalTargetObject = obj.GetComponent<TurnAroundPivot>().targetFootRight;
				}
				
				// RotYWeightCurve sets the share of the turn done and AddRotYWeightCurve adds a
				// yaw on top. With start 10°, goal 100° and weights 0.5 and 0, the result is 55°.
				// Only y is ever written, so a direct assignment sets x and z to zero.
				tempRotation.y = startRotation.y + ((transformMarker.transform.localEulerAngles.y + finalRotationOffset) - startRotation.y) * RotYWeightCurve.Evaluate(normalizedTime) + AddRotYWeightCurve.Evaluate(normalizedTime);
				
				// Foot mode rotates around the foot by the difference from this frame's starting
				// angle, so the object also moves. Otherwise the angles are set outright.
				if (useTargetFootSteps)
					obj.transform.RotateAround(finalTargetObject.transform.position, Vector3.up, tempRotation.y - previousRotation.y);
					
				else obj.transform.localEulerAngles = tempRotation;
			}
		}
	}
	
	/// <summary>
	/// The object is left at whatever angle the last update produced.
	/// </summary>
	public override void Stop() {
		base.Stop();
	}
}
