/*
 * Every LateUpdate copies the chosen axes of obj1's world position and local Euler rotation onto
 * this object, keeping its own values on the other axes. Running in LateUpdate reads obj1 after
 * Update scripts have moved it this frame.
 */
using UnityEngine;

[AddComponentMenu("Bluefen Games/Camera/ArrayTest")]
public class ConstraintFollow : MonoBehaviour {
	public GameObject obj1;
	public bool followX;
	public bool followY;
	public bool followZ;
	public bool followRotX;
	public bool followRotY;
	public bool followRotZ;
  public Vector3 rotMultiplier = Vector3.one;
	
	private float newX;
	private float newY;
	private float newZ;
	private float newRotX;
	private float newRotY;
	private float newRotZ;
	private Vector3 newTransform;
	private Vector3 newRotation;
	
	void Start() {
	}
 
	void LateUpdate() {
		if( followX == true ){
		newX = obj1.transform.position.x;
		}else{
		newX = this.transform.position.x;
		}
		if( followY == true ){
		newY = obj1.transform.position.y;
		}else{
		newY = this.transform.position.y;
		}
		if( followZ == true ){
		newZ = obj1.transform.position.z;
		}else{
		newZ = this.transform.position.z;
		}
		
		if( followRotX == true ){
		// Rotation copies obj1's local Euler angles, which read back in 0..360 and are mapped to -180..180.
		newRotX = Mathf.DeltaAngle(0f, obj1.transform.localEulerAngles.x);
		}else{
		newRotX = this.transform.localEulerAngles.x;
		}
		if( followRotY == true ){
		newRotY = Mathf.DeltaAngle(0f, obj1.transform.localEulerAngles.y);
		}else{
		newRotY = this.transform.localEulerAngles.y;
		}
		if( followRotZ == true ){
		newRotZ = Mathf.DeltaAngle(0f, obj1.transform.localEulerAngles.z);
		}else{
		newRotZ = this.transform.localEulerAngles.z;
		}
		
		newTransform.Set(newX,newY,newZ);
		// Only the followed axes were mapped to -180..180, so the multiplier acts on a signed
		// angle: obj1 at 350° with a multiplier of 2 gives -10 × 2 = -20°, not 700°.
		newRotation.Set(newRotX*rotMultiplier.x, newRotY*rotMultiplier.y,newRotZ*rotMultiplier.z);
		
		// Position and rotation are each written only when at least one of their axes is followed.
		if( (followX == true)||(followY == true)||(followZ == true) ){
		gameObject.transform.position = newTransform;
		}
		if( (followRotX == true)||(followRotY == true)||(followRotZ == true) ){
		gameObject.transform.localEulerAngles = newRotation;
		}
	}
}
