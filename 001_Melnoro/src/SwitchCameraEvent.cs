/*
 * Cuts the view to a target camera, named directly or through a dynamic argument in
 * PosScript.GlobalContext. If the target is not yet in the scene, its prefab is loaded from
 * Resources. The switch retags and disables the current MainCamera, enables the target and tags it
 * MainCamera. Any DynamicLoadProperties on the target loads its background and light group, then
 * the light groups are swapped. The old camera's name is saved as PreviousCamera for
 * SwitchCameraBackEvent.
 */
using UnityEngine;

public class SwitchCameraEvent : GameEvent {

	// Public member data
	public bool muteEvent = false;
	private Camera cam1;
	public Camera cam2;
	private string cam1Name;
	private string cam1LightsName;
	public string cam2Name;
	private string cam2LightsName;
	/// <summary>
	/// Any value but None names the GlobalContext key that holds the target camera name; for
	/// example, EventArg3 reads the string stored under EventArg3.
	/// </summary>
	public argsEnum cameraArgument = argsEnum.None;
	private Transform cam1LightGroup;
	private Transform cam2LightGroup;
    private GameObject instanceObject1;
    private GameObject instanceObject2;
    private GameObject instanceObject3;

    //this has to line up with the dynamic arg enum for the most part
    public enum argsEnum
	{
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
		EventArg15,
	}

    //Reload
    public override void Reload ()
	{
		// Keeps cam2Name matching the assigned camera, since Play finds the target by that name.
		if(cam2 && cam2.name != cam2Name)
		{
			cam2Name = cam2.name;
		}
	}

	#region Event Functions
	public override void Play() {
		if(! muteEvent){
			if(!cameraArgument.ToString().Equals("None"))
			{
				cam2Name = PosScript.GlobalContext.Get<string>(cameraArgument.ToString());
				// With an argument set, the named camera must already be in the scene, because the
				// result of Find is used directly.
				cam2 = GameObject.Find(cam2Name).GetComponent<Camera>();
				Debug.LogWarning("cam2Name is "+cam2Name);
			}
            if ((GameObject.Find(cam2Name) == null) && (cam2Name != null))
            {
                if (!cam2Name.Equals(string.Empty))
                {
                    // For example, level Town and camera CamA load
                    // DynamicLoad/Cameras/Town/CamA_Parent, which is then given that exact name
                    // and placed under the Cameras object.
                    Object prefab1 = Resources.Load("DynamicLoad/Cameras/" + PosUnityHelper.GetLoadedLevelName() + "/" + cam2Name + "_Parent");
                    if (prefab1 != null)
                    {
                        instanceObject1 = (Instantiate(prefab1) as GameObject);
                    }
                    if (instanceObject1)
                    {
                        instanceObject1.name = cam2Name + "_Parent";
                        instanceObject1.transform.parent = GameObject.Find("Cameras").transform;
                    }
                    // The prefab is expected to bring in an object named cam2Name, and cam2 is set
                    // only if such an object now exists.
                    if (GameObject.Find(cam2Name))
                        cam2 = GameObject.Find(cam2Name).GetComponent<Camera>();
                }
            }

            if (!muteEvent && (GameObject.Find(cam2Name) != null)) {
				
				cam1 = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
				cam1Name = GameObject.FindGameObjectWithTag("MainCamera").name;

                if (!cam2 && (GameObject.Find(cam2Name) != null))
                {
                    cam2 = GameObject.Find(cam2Name).GetComponent<Camera>();
                }

                //only switch cameras if the sequence and current camera are different
                if (!cam1Name.Equals(cam2Name)) {
					
						//ADDITION - Check for custom lightgroup names.
						if(GameObject.Find(cam1Name).GetComponent<DynamicLoadProperties>() != null && GameObject.Find(cam1Name).GetComponent<DynamicLoadProperties>().useCustomLightgroup){
							// A DynamicLoadProperties with useCustomLightgroup supplies the group
							// name; otherwise camera CamA uses CamA_LightGroup.
							cam1LightsName = GameObject.Find(cam1Name).GetComponent<DynamicLoadProperties>().customLightgroupName;
						}else{
							cam1LightsName = cam1Name + "_LightGroup";
						}

						if(GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>() != null && GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>().useCustomLightgroup){
							cam2LightsName = GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>().customLightgroupName;
						}else{
							cam2LightsName = cam2Name + "_LightGroup";
						}
						//END ADDITION - Check for custom lightgroup names.
							
					//Moving this here to make it load faster if at all possible
					if(GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>() != null){
						GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>().dynamicallyLoadBG();
					}
					
					// After retagging, the next FindGameObjectWithTag for MainCamera returns the
					// target; a target that is already enabled keeps its tag unchanged.
					if (cam2 && !cam2.enabled)
                    {
						cam1.enabled   = false;
						cam2.enabled   = true;
						cam1.tag = "Camera";
						cam2.tag = "MainCamera";
                    }
					
					//Make sure that if cam2 has a dynamicaly loaded component, it's loaded first.
					if(GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>() != null){
						// This runs after the switch but before the group lookup, so a dynamically
						// loaded light group can be found below.
						GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>().dynamicallyLoadLightgroup();
					}
                        
					// Lights change only when both groups exist, and children without a Light
					// component are skipped.
					if(GameObject.Find(cam1LightsName) != null && GameObject.Find(cam2LightsName)){
						cam1LightGroup = GameObject.Find(cam1LightsName).transform;
						foreach(Transform light in cam1LightGroup){
                            if (light.GetComponent<Light>() != null)
                            {
                                light.GetComponent<Light>().enabled = false;
                            }
						}
						cam2LightGroup = GameObject.Find(cam2LightsName).transform;
						foreach(Transform light in cam2LightGroup){
                            if (light.GetComponent<Light>() != null)
                            {
                                light.GetComponent<Light>().enabled = true;
                            }
                        }
					}
					// This is recorded only when the names differ, so playing the event for the
					// current camera keeps the earlier value.
					PosScript.GlobalContext.Set<string>("PreviousCamera", cam1Name);
				}
			}
		}
		base.Play();
	}

	/// <summary>
	/// Write-only: it sets cam2 but not cam2Name. Play gates the switch on cam2Name and builds
	/// light group names from it, and Reload brings cam2Name in line with cam2.
	/// </summary>
	public Camera SetCamera
	{
		set
		{
			cam2 = value;
		}
	}
	#endregion	
}
