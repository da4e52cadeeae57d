/*
 * Game event that, unless muted, returns to the camera named by the PreviousCamera entry in
 * PosScript.GlobalContext. The current MainCamera is disabled and retagged, and the previous
 * camera is enabled and tagged MainCamera. The lights in their name_LightGroup objects are
 * swapped. The old main camera's name is then stored as PreviousCamera, so a second play swaps
 * back again.
 */
using UnityEngine;

public class SwitchCameraBackEvent : GameEvent {

	// Public member data
	public bool muteEvent = false;
	private Camera cam1;
	private Camera cam2;
	private string cam1LightsName;
	private string cam2LightsName;
	private Transform cam1LightGroup;
	private Transform cam2LightGroup;
	
	//Reload
	public override void Reload ()
	{
		
	}

	#region Event Functions
	public override void Play() {
		if(! muteEvent){
			cam1 = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
			cam2 = GameObject.Find(PosScript.GlobalContext.Get<string>("PreviousCamera")).GetComponent<Camera>();
			cam1LightsName = cam1.name + "_LightGroup";
			cam2LightsName = cam2.name + "_LightGroup";
			cam1.enabled   = false;
			cam2.enabled   = true;
			cam1.tag = "Camera";
			cam2.tag = "MainCamera";
			// Lights change only when both groups exist, and every child of each group must carry
			// a Light component.
			if(GameObject.Find(cam1LightsName) != null && GameObject.Find(cam2LightsName)){
				cam1LightGroup = GameObject.Find(cam1LightsName).transform;
				foreach(Transform light in cam1LightGroup){
					light.GetComponent<Light>().enabled = false;
				}
				cam2LightGroup = GameObject.Find(cam2LightsName).transform;
				foreach(Transform light in cam2LightGroup){
					light.GetComponent<Light>().enabled = true;
				}
			}
			PosScript.GlobalContext.Set<string>("PreviousCamera", cam1.name);
		}
		base.Play();
	
	}
	
	public override void Stop() {
		base.Stop();
	}
	#endregion	
}
