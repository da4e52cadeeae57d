using UnityEngine;

/// <summary>
/// Turns this object to face target once per frame, in either Update or LateUpdate.
/// </summary>
public class ConstraintAim : MonoBehaviour {
	public Transform target;
	public bool useLateUpdate;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if( useLateUpdate == false ){
			AimAtTarget();
		}
	}
	
	/// <summary>
	/// LateUpdate runs after all Updates, so the aim uses the target's final position this frame.
	/// </summary>
	void LateUpdate(){
		if( useLateUpdate == true ){
			AimAtTarget();
		}
	}
	
	void AimAtTarget(){
		this.transform.LookAt(target);
	}
}
