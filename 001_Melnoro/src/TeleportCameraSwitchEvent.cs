using UnityEngine;

/// <summary>
/// Moves obj to a marker, sets its scale, cross-fades a clip and switches camera and light groups.
/// Each step runs only when its use flag is set.
/// </summary>
public class TeleportCameraSwitchEvent : GameEvent {

	// Public member data
	public bool muteEvent = false;
	public bool useTeleport = true;
	public bool useCameraSwitch = true;
	public bool useAnimation = true;
	public bool useScaleChange = true;
	public GameObject obj;
	public string objName;
	public GameObject teleportMarker;
	public string teleportMarkerName;
	private Camera cam1;
	public Camera cam2;
	private string cam1Name;
	private string cam1LightsName;
	public string cam2Name;
	private string cam2LightsName;
	private Transform cam1LightGroup;
	private Transform cam2LightGroup;
	public AnimationClip animationClip;
	public string clipString;
	public string clipPath;
	private string clipCurrent;
	public bool IsMalachiRegular = false;
	public bool IsMalachiSitting = false;
	public float otherScale = 1.0f;
	private Vector3 finalScale;
	
	//Reload
	public override void Reload ()
	{
		// Keeps the stored names in step with the assigned references, so Play can fall back to
		// finding them by name.
		if(obj && obj.name != null && obj.name != objName)
		{
			objName = obj.name;
		}
		if(teleportMarker && teleportMarker.name != null && teleportMarker.name != teleportMarkerName)
		{
			teleportMarkerName = teleportMarker.name;
		}
		if(cam2 && cam2.name != cam2Name)
		{
			cam2Name = cam2.name;
		}
		if(animationClip)
		{
			clipString = animationClip.name;
			// clipCurrent keeps clipPath from being recomputed unless the assigned clip changes.
			if(clipCurrent != clipString)
			{
				clipCurrent = clipString;
				clipPath = getAnimationPath(animationClip,clipPath);
			}
		}
	}

	private void Start () {
	
	}

	public override void Play() {
	    if (!this.muteEvent) {

            //find things by name if we don't have a reference
			if(!obj){
				// Lookups by name run only for references that are unset.
				obj = GameObject.Find(objName);
			}
			if(!teleportMarker && useTeleport){
				teleportMarker = GameObject.Find(teleportMarkerName);
			}
			if(!cam2 && (GameObject.Find(cam2Name) != null) && useCameraSwitch){
				cam2 = GameObject.Find(cam2Name).GetComponent<Camera>();
			}
			// obj must have an Animation component; the clip reference is refreshed from it using
			// clipString.
			if(obj && (obj.GetComponent<Animation>().GetClip(clipString) != null) && useAnimation){
				animationClip = obj.GetComponent<Animation>().GetClip(clipString);
			}
			
			//SWITCH CAMERAS - Lots of bury-deep-in-the-game-engine calls, so this is as late as possible
			if(useCameraSwitch){
				// This block requires objects named by both the main camera and cam2Name to exist,
				// since their components are read directly.
				cam1 = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
				cam1Name = GameObject.FindGameObjectWithTag("MainCamera").name;
				
				if(!cam2 && (GameObject.Find(cam2Name) != null))
                {
					cam2 = GameObject.Find(cam2Name).GetComponent<Camera>();
				}
				
				//ADDITION - Check for custom lightgroup names.
				if(GameObject.Find(cam1Name).GetComponent<DynamicLoadProperties>() != null && GameObject.Find(cam1Name).GetComponent<DynamicLoadProperties>().useCustomLightgroup){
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
				
				//Move this here to make it load faster if at all possible
				if(GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>() != null){
					GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>().dynamicallyLoadBG();
				}
			}
			
			//determine which scale to use
			if(useScaleChange){
				// Scale by flag: IsMalachiRegular gives 1.025 on every axis, IsMalachiSitting
				// gives 1.0, otherwise otherScale, e.g. 0.9 gives (0.9, 0.9, 0.9). Regular wins if
				// both flags are set.
				if(IsMalachiRegular){ //REGULAR MALACHI
					finalScale = new Vector3(1.025f,1.025f,1.025f);
				}else if(IsMalachiSitting){ //MALACHI SITTING
					finalScale = new Vector3(1.000f,1.000f,1.000f);
				}else{
					finalScale = new Vector3(otherScale,otherScale,otherScale);
				}
			}
			
			// The camera swap happens only while cam2 is disabled; the teleport, scale and
			// animation then run before the light groups update.
			if (cam2 && !cam2.enabled && useCameraSwitch) {
				cam1.enabled   = false;
				cam2.enabled   = true;
				cam1.tag = "Camera";
				cam2.tag = "MainCamera";
			}

            //END SWITCH CAMERAS - Lots of bury-deep-in-the-game-engine calls, so this is as late as possible
            //STOP MALACHI
            if (useTeleport)
            {
                //stop his pathing stuff
                if (obj.GetComponent<PathFromCurveController>() != null)
                {
                    // Path walking and following are stopped before obj is moved to the marker.
                    obj.GetComponent<PathFromCurveController>().isWalking = false;
                    obj.GetComponent<PathFromCurveController>().isFollowing = false;
                    obj.GetComponent<PathFromCurveController>().WalkStop(false);
                }
                //stop watching player if sitting
                if (obj.GetComponent<HeadLookControllerAdvanced>() != null)
                {
                    // Head look goes back to its default target.
                    obj.GetComponent<HeadLookControllerAdvanced>().targetObject = obj.GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
                }
                //END STOP MALACHI

                //Set object position and rotation to that of the animation
                obj.transform.position = teleportMarker.transform.position;
                // Both position and rotation come from the marker, so teleportMarker must be set
                // or findable by name when useTeleport is on.
                obj.transform.rotation = teleportMarker.transform.rotation;
            }

            //SET ANIMATION AND SCALE
            if (useScaleChange) {
				obj.transform.localScale = finalScale;
			}
			if(useAnimation){
				// A 0.001 s fade makes the clip change effectively immediate.
				obj.GetComponent<Animation>().CrossFade(clipString, 0.001f);
			}
			//END SET ANIMATION AND SCALE
			
			if(useCameraSwitch){
				//Make sure that if cam2 has a dynamicaly loaded component, it's loaded first.
				if(GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>() != null){
					GameObject.Find(cam2Name).GetComponent<DynamicLoadProperties>().dynamicallyLoadLightgroup();
				}
				
				//Update LightGroups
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
				
				//Remember previous camera for the cam switch back (only when it cut, as SwitchCameraEvent)
				if (!cam1Name.Equals(cam2Name))
					PosScript.GlobalContext.Set<string>("PreviousCamera", cam1Name);
			}
		}
		base.Play();
	}
	
	public override void Stop() {
		base.Stop();
	}

	private string getAnimationPath(AnimationClip tempClip, string tempPath){
		return tempPath;
	}
	
}
