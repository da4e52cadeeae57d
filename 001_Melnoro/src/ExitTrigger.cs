/*
 * When an object tagged Player enters this trigger, plays the Sequence on ExitSequence and, if
 * boolToChange is not empty, sets that global bool variable to setBoolTrue.
 */
using UnityEngine;

public class ExitTrigger : MonoBehaviour {
	public GameObject ExitSequence;
	public string boolToChange;
	public bool setBoolTrue;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider collisionInfo) {
		if(collisionInfo.gameObject.tag == "Player"){
			this.ExitSequence.GetComponent<Sequence>().Play();
		
			if(boolToChange != string.Empty){
				if(setBoolTrue){
					PosScript.GlobalContext.Set<bool>(boolToChange, true);
				}
				else{
					PosScript.GlobalContext.Set<bool>(boolToChange, false);
				}
			}
		}
	}
}
