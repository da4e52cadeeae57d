/*
 * At start, makes the FacialBaseline clip loop, enabled at full weight on layer -1, so clips on
 * higher layers take precedence over it. Logs a warning if the object has no such clip.
 */
using UnityEngine;

[AddComponentMenu("Bluefen Games/Character Components/Facial Backer")]
public class FacialBacker : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(GetComponent<Animation>().GetClip("FacialBaseline") != null){
			GetComponent<Animation>()["FacialBaseline"].wrapMode = WrapMode.Loop;
			GetComponent<Animation>()["FacialBaseline"].layer = -1;
			GetComponent<Animation>()["FacialBaseline"].enabled = true;
			GetComponent<Animation>()["FacialBaseline"].weight = 1;
		}
		else{
			Debug.LogWarning(gameObject.name + " does not have a FacialBaseline clip");
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
