/*
 * Turns one object toward another when the event plays: instantly with LookAt, gradually through
 * the SlowTurn coroutine, or by copying the target's rotation. Missing references are looked up by
 * the stored names, which Reload keeps in step with the assigned objects. Stop ends any running
 * turn and snaps to the last computed facing.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class RotateEvent : GameEvent {	
	
	public float speed                  = 1;
	
	public bool muteEvent               = false;
	public GameObject obj;
	public GameObject target;
	public string objName;
	public string targetName;
	public bool	 slowlyRotate;
	public bool  matchRotation;
	Quaternion   desiredRotation;
	Vector3      relativePosition;
	
	public override void Reload() {
		if (obj && obj.name != null && obj.name != objName)
			objName = obj.name;
		if (target && target.name != null && target.name != targetName)
			targetName = target.name;
	}
	
	public  void Start() {
		if (!muteEvent) {
			if (!obj && GameObject.Find(objName) != null)
				obj = GameObject.Find(objName);
			if (!target && GameObject.Find(targetName) != null)
				target = GameObject.Find(targetName);
		}
	}
	
	public override void Play() {
		if (!muteEvent) {
			if (!obj)
				obj = GameObject.Find(objName);
			if (!target)
				target = GameObject.Find(targetName);
			if (!slowlyRotate && !matchRotation)
				obj.transform.LookAt(target.transform.position);
			// When both flags are set, the coroutine starts first and the copied rotation below is
			// applied right after, so the gradual turn continues from the copied rotation.
			if (slowlyRotate)
				StartCoroutine("SlowTurn");
			if (matchRotation)
				obj.transform.rotation = target.transform.rotation;
				
		}
		base.Play();
	}
	
	public override void UpdateState() {
	}
	
	/// <summary>
	/// Each 0.015 s step re-aims at the target's current position and closes 4% of the remaining
	/// angle; for example, a 90° gap shrinks by about 3.6° on the first step. Once the gap is
	/// within 5°, the rotation snaps exactly onto the target.
	/// </summary>
	IEnumerator SlowTurn () {
		relativePosition = target.transform.position - obj.transform.position;
		desiredRotation = Quaternion.LookRotation(relativePosition);
		
		while (Quaternion.Angle(obj.transform.rotation, desiredRotation) > 5) {
			relativePosition = target.transform.position - obj.transform.position;
			desiredRotation = Quaternion.LookRotation(relativePosition);
			obj.transform.rotation = Quaternion.Slerp(obj.transform.rotation, desiredRotation, 0.04f);
		
			yield return new WaitForSeconds(0.015f);
		}
		
		obj.transform.rotation = desiredRotation;
	}
	
	public override void Stop() {
		if (!muteEvent) {
			StopAllCoroutines();
			if (slowlyRotate)
				obj.transform.rotation = desiredRotation;
			base.Stop();
		}
	}
}
