/*
 * When a Player-tagged collider enters the trigger, RunSequence starts: it disables the cognition
 * bar if a mode is active, waits half a second, plays the Sequence on the object named
 * ExitSequence, then stores setBoolTrue under boolToChange in the global context when that name is
 * not empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SequenceTrigger : MonoBehaviour {

	public string ExitSequence;
	public string boolToChange;
	public bool setBoolTrue;

	/// <summary>
	/// Set on the first entry and never cleared here, so the sequence runs at most once per
	/// component.
	/// </summary>
	private bool runningSequence;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void OnTriggerEnter(Collider collisionInfo)
	{
		if(collisionInfo.gameObject.tag == "Player" && !runningSequence)
		{
			Debug.Log ("trying to run sequence");
			runningSequence = true;
			StartCoroutine("RunSequence");
		}
	}

	public IEnumerator RunSequence()
	{
		Debug.Log ("Running sequence");

		var interfaceManager = Melnoro.LogicManager.LogicManager.InterfaceManager as Melnoro.Ui.Rue.IRueInterfaceManager;
		if(interfaceManager.CognitionBar.CurrentCognitionMode != Melnoro.Ui.Rue.CognitionMode.None)
		{
			interfaceManager.CognitionBar.Disable();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find(ExitSequence).GetComponent<Sequence>().Play();
		if(boolToChange != string.Empty)
		{
			if(setBoolTrue)
			{
				PosScript.GlobalContext.Set<bool>(boolToChange,true);
			}
			else
			{
				PosScript.GlobalContext.Set<bool>(boolToChange,false);
			}
		}
	}
}
