using UnityEngine;

public class FOVCalculator : MonoBehaviour {
	public float focalLength;
	public float FOV;
	
	// Use this for initialization
	void Start () {
		// Computed once; later focalLength edits don't update it. 35 gives about 32.3.
		FOV = (114.59156f*Mathf.Atan(20.25f/(2*focalLength)));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
