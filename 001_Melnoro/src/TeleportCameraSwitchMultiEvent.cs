/*
 * Runs one scripted scene step built from Inspector data: for each configured character it can
 * move the character to a marker, set its scale, play an animation, aim its head-look controller,
 * attach props to named mount points and switch renderers on or off. It then switches the active
 * camera and its light group and runs any named custom scripts. Reload copies the names of
 * assigned objects into string fields, and Play uses those strings with GameObject.Find to restore
 * any reference that is unset. The loop counters x and y are fields that Reload, Play and the
 * custom-script loop all share.
 */
using UnityEngine;

/// <summary>
/// Camera switch event camera structure.
/// </summary>
[System.Serializable]
public class TeleportCameraSwitchEventCamera{
	/// <summary>
	/// Controls all camera work in Play: finding cam2, swapping enabled cameras and tags, switching
	/// light groups and storing PreviousCamera.
	/// </summary>
	public bool useCameraSwitch = true;
	[HideInInspector]
	public Camera cam1;
	public Camera cam2;
	[HideInInspector]
	public string cam1Name;
	[HideInInspector]
	public string cam1LightsName;
	/// <summary>
	/// Kept equal to cam2's name by Reload; Play finds cam2 by this name, and the custom script
	/// uses it to build a marker name and pick blend weights.
	/// </summary>
	public string cam2Name;
	[HideInInspector]
	public string cam2LightsName;
	[HideInInspector]
	public Transform cam1LightGroup;
	[HideInInspector]
	public Transform cam2LightGroup;
}

/// <summary>
/// Camera switch event character structure.
/// </summary>
[System.Serializable]
public class TeleportCameraSwitchEventCharacter{
	/// <summary>
	/// When set, Play also needs obj and teleportMarker to resolve, because it copies the marker's
	/// position and rotation onto obj.
	/// </summary>
	public bool useTeleport = true;
	public GameObject obj;
	public string objName;
	public GameObject teleportMarker;
	public string teleportMarkerName;
	public bool useAnimation = true;
	public AnimationClip animationClip;
	/// <summary>
	/// The clip name used to look up, stop and crossfade the animation; Reload sets it from
	/// animationClip.
	/// </summary>
	public string clipString;
	/// <summary>
	/// Reload only recomputes this when the clip name changes, and getAnimationPath returns the
	/// stored path unchanged.
	/// </summary>
	public string clipPath;
	[HideInInspector]
	public string clipCurrent;
	/// <summary>
	/// Used only when useCrossfade is set; otherwise Play crossfades over 0.001 seconds.
	/// </summary>
	public float crossfadeTIme = 0.001f;
	/// <summary>
	/// When set, Play stops clipString and crossfades to an idle clip instead of playing
	/// clipString.
	/// </summary>
	public bool playIdleAnimation;
	public bool useCrossfade;
	public bool useScaleChange = true;
	/// <summary>
	/// Takes priority over IsMalachiSitting: if both are set, the scale is 1.025.
	/// </summary>
	public bool IsMalachiRegular;
	public bool IsMalachiSitting;
	[HideInInspector]
	public Vector3 finalScale;
	/// <summary>
	/// Used as a uniform scale when neither flag is set, for example 0.9 gives (0.9, 0.9, 0.9).
	/// </summary>
	public float otherScale = 1.0f;
	public bool useHeadLookController = true;
	public float headLookControllerEffect;
	public GameObject headLookControllerTargetObject;
	public string headLookControllerTargetObjectName;
	/// <summary>
	/// Applied after headLookControllerTargetObject, so when set it overrides that target with the
	/// controller's defaultTargetObject.
	/// </summary>
	public bool useHeadLookDefaulTargetObject;
	public TeleportCameraSwitchEventMount[] MountGroup;
	public TeleportCameraSwitchEventRender[] RenderGroup;
}

/// <summary>
/// Camera switch event mount structure.
/// </summary>
[System.Serializable]
public class TeleportCameraSwitchEventMount{
	public bool useMount = true;
	/// <summary>
	/// If unset at play time, Play uses the transform of the character found by objName as the root
	/// of the mount point search.
	/// </summary>
	public Transform parentObj;
	public GameObject mountObj;
	public string parentObjName;
	public string mountObjName;
	/// <summary>
	/// Play re-resolves this on every run by searching parentObj's descendants for mountPointName;
	/// if nothing matches, the previous value stays.
	/// </summary>
	public Transform mountPoint;
	public string mountPointName;
	/// <summary>
	/// When set, offSetPosition is added to the mounted object's localPosition after it has been
	/// snapped to the mount point.
	/// </summary>
	public bool offset;
	/// <summary>
	/// Records the mounted object's world position just before it is reparented.
	/// </summary>
	public Vector3 startPosition;
	public Vector3 offSetPosition = new Vector3(0,0,0);
	public Vector3 offSetRotation = new Vector3(0,0,0);
	[HideInInspector]
	public GameObject originalAsset1;
	[HideInInspector]
	public GameObject originalAsset2;
}

/// <summary>
/// Camera switch event render.
/// </summary>
[System.Serializable]
public class TeleportCameraSwitchEventRender{
	public bool useRenderUpdate = true;
	public GameObject renderObj;
	public string renderObjName;
	/// <summary>
	/// Copied into the Renderer's enabled flag of renderObj when useRenderUpdate is set.
	/// </summary>
	public bool renderState;
}

/// <summary>
/// Camera switch multi event custom script.  These are custom scripts that can be called after the camera switch plays.
/// </summary>
[System.Serializable]
public class TeleportCameraSwitchEventCustomScript{
	public bool useCustomScript = true;
	/// <summary>
	/// Must match one of the case labels in playCustomScript, or an error is logged and nothing
	/// runs.
	/// </summary>
	public string customScriptName;
}

/// <summary>
/// Teleport camera switch multi event: this event is used to teleport characters, switch animations, mount objects, and switch cameras.
/// </summary>
public class TeleportCameraSwitchMultiEvent : GameEvent {


	/// <summary>
	/// When set, Play skips all teleport, camera and script work but still calls base.Play.
	/// </summary>
	public bool muteEvent;
	public TeleportCameraSwitchEventCamera CameraGroup;
	public TeleportCameraSwitchEventCharacter[] CharacterGroup;
	public TeleportCameraSwitchEventCustomScript[] CustomScriptGroup;

	/// <summary>
	/// Shared loop index; Play reuses it for the custom script loop after the character loop has
	/// finished.
	/// </summary>
	private int x;
	private int y;
	private GameObject instanceObject3;
	
	/// <summary>
	/// Copies the names of assigned objects into their name fields so Play can find them later by
	/// name. A name is only rewritten when the object exists and its name differs, so names stay
	/// intact while the reference is empty.
	/// </summary>
	public override void Reload(){
		
		if(CameraGroup.cam2 && CameraGroup.cam2.name != CameraGroup.cam2Name){
			CameraGroup.cam2Name = CameraGroup.cam2.name;
		}
		
		for(x=0;x<CharacterGroup.Length;x++){
			if(CharacterGroup[x].obj && CharacterGroup[x].obj.name!=null && CharacterGroup[x].obj.name != CharacterGroup[x].objName){
				CharacterGroup[x].objName = CharacterGroup[x].obj.name;
			}
			if(CharacterGroup[x].teleportMarker && CharacterGroup[x].teleportMarker.name!=null && CharacterGroup[x].teleportMarker.name != CharacterGroup[x].teleportMarkerName){
				CharacterGroup[x].teleportMarkerName = CharacterGroup[x].teleportMarker.name;
			}
			// Unlike the other fields, clipString is overwritten on every Reload while a clip is
			// assigned; clipPath only changes when the name differs from clipCurrent.
			if(CharacterGroup[x].animationClip){
				CharacterGroup[x].clipString = CharacterGroup[x].animationClip.name;
				if(CharacterGroup[x].clipCurrent != CharacterGroup[x].clipString){
					CharacterGroup[x].clipCurrent = CharacterGroup[x].clipString;
					CharacterGroup[x].clipPath = getAnimationPath(CharacterGroup[x].animationClip, CharacterGroup[x].clipPath);
				}
			}
			
			if(CharacterGroup[x].headLookControllerTargetObject && CharacterGroup[x].headLookControllerTargetObject.name!=null && CharacterGroup[x].headLookControllerTargetObject.name != CharacterGroup[x].headLookControllerTargetObjectName){
				CharacterGroup[x].headLookControllerTargetObjectName = CharacterGroup[x].headLookControllerTargetObject.name;
			}
			
			for(y=0;y<CharacterGroup[x].MountGroup.Length;y++){
				if(CharacterGroup[x].MountGroup[y].mountObj && CharacterGroup[x].MountGroup[y].mountObj.name!=null && CharacterGroup[x].MountGroup[y].mountObj.name != CharacterGroup[x].MountGroup[y].mountObjName){
					CharacterGroup[x].MountGroup[y].mountObjName = CharacterGroup[x].MountGroup[y].mountObj.name;
				}
				if(CharacterGroup[x].MountGroup[y].parentObj && CharacterGroup[x].MountGroup[y].parentObj.name != CharacterGroup[x].MountGroup[y].parentObjName){
					CharacterGroup[x].MountGroup[y].parentObjName = CharacterGroup[x].MountGroup[y].parentObj.name;
				}
				if(CharacterGroup[x].MountGroup[y].mountPoint && CharacterGroup[x].MountGroup[y].mountPoint.name != CharacterGroup[x].MountGroup[y].mountPointName){
					CharacterGroup[x].MountGroup[y].mountPointName = CharacterGroup[x].MountGroup[y].mountPoint.name;
					// Changing the mount point also resets the parent to the mount point's root.
					CharacterGroup[x].MountGroup[y].parentObj = CharacterGroup[x].MountGroup[y].mountPoint.transform.root;
				}
			}
			for(y=0;y<CharacterGroup[x].RenderGroup.Length;y++){
				if(CharacterGroup[x].RenderGroup[y].renderObj && CharacterGroup[x].RenderGroup[y].renderObjName!=null && CharacterGroup[x].RenderGroup[y].renderObj.name != CharacterGroup[x].RenderGroup[y].renderObjName){
					CharacterGroup[x].RenderGroup[y].renderObjName = CharacterGroup[x].RenderGroup[y].renderObj.name;
				}
			}
		}
	}

	void Start () {

	}
	
	/// <summary>
	/// Processes every character in array order, then the camera and light switch, then the custom
	/// scripts, and finally calls base.Play. References left unset are resolved by name first, so a
	/// scene object whose name differs from the stored string cannot be found.
	/// </summary>
	public override void Play (){

		if(!muteEvent){
			for(x=0;x<CharacterGroup.Length;x++){
				if(!CharacterGroup[x].obj){
					CharacterGroup[x].obj = GameObject.Find(CharacterGroup[x].objName);
				}
				if(!CharacterGroup[x].teleportMarker && CharacterGroup[x].useTeleport){
					CharacterGroup[x].teleportMarker = GameObject.Find(CharacterGroup[x].teleportMarkerName);
				}
				// The clip is only read back from the character's Animation component when it
				// holds a clip named clipString. With useAnimation set, the character must have an
				// Animation component, or this throws.
				if(CharacterGroup[x].obj && CharacterGroup[x].useAnimation && CharacterGroup[x].obj.GetComponent<Animation>().GetClip(CharacterGroup[x].clipString)!=null){
					CharacterGroup[x].animationClip = CharacterGroup[x].obj.GetComponent<Animation>().GetClip(CharacterGroup[x].clipString);
				}
				if(!CharacterGroup[x].headLookControllerTargetObject && CharacterGroup[x].useHeadLookController){
					CharacterGroup[x].headLookControllerTargetObject = GameObject.Find(CharacterGroup[x].headLookControllerTargetObjectName);
				}
				// Only computes the scale here; it is applied after the teleport step below.
				if(CharacterGroup[x].useScaleChange){
					if(CharacterGroup[x].IsMalachiRegular){
						CharacterGroup[x].finalScale = new Vector3(1.025f,1.025f,1.025f);
					}
					else if(CharacterGroup[x].IsMalachiSitting){
						CharacterGroup[x].finalScale = new Vector3(1f,1f,1f);
					}
					else{
						CharacterGroup[x].finalScale = new Vector3(CharacterGroup[x].otherScale,CharacterGroup[x].otherScale,CharacterGroup[x].otherScale);
					}
				}
				// The LegAnimator is turned off and path walking is stopped before the transform
				// jumps, and the LegAnimator is turned back on afterwards.
				if(CharacterGroup[x].useTeleport){
					if(CharacterGroup[x].obj.GetComponent<LegAnimator>()!=null){
						CharacterGroup[x].obj.GetComponent<LegAnimator>().enabled = false;
					}
					if(CharacterGroup[x].obj.GetComponent<PathFromCurveController>()!=null){
						CharacterGroup[x].obj.GetComponent<PathFromCurveController>().isWalking = false;
						CharacterGroup[x].obj.GetComponent<PathFromCurveController>().isFollowing = false;
						CharacterGroup[x].obj.GetComponent<PathFromCurveController>().WalkStop(false);
					}
					// Resets the head target to its default before the move; the head-look
					// settings further down may replace it again.
					if(CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>()!=null){
						CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>().targetObject = CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
					}
					
					CharacterGroup[x].obj.transform.position = CharacterGroup[x].teleportMarker.transform.position;
					CharacterGroup[x].obj.transform.rotation = CharacterGroup[x].teleportMarker.transform.rotation;
					
					if(CharacterGroup[x].obj.GetComponent<LegAnimator>()!=null){
						CharacterGroup[x].obj.GetComponent<LegAnimator>().enabled = true;
					}
				}
				if(CharacterGroup[x].useScaleChange){
					CharacterGroup[x].obj.transform.localScale = CharacterGroup[x].finalScale;
				}
				// crossTime stays at 0.001 seconds unless useCrossfade supplies crossfadeTIme.
				if(CharacterGroup[x].useAnimation){
					float crossTime = 0.001f;
					if(CharacterGroup[x].useCrossfade){
						crossTime = CharacterGroup[x].crossfadeTIme;
					}
					// A character with CharacterProperties takes MotionGroup1 as its idle if none is
					// set yet and crossfades to its idle; others crossfade to "Idle".
					if(CharacterGroup[x].playIdleAnimation){
						CharacterGroup[x].obj.GetComponent<Animation>().Stop(CharacterGroup[x].clipString);
						if(CharacterGroup[x].obj.GetComponent<CharacterProperties>()!=null){
							if(CharacterGroup[x].obj.GetComponent<CharacterProperties>().currentIdle==null && CharacterGroup[x].obj.GetComponent<Animation>().GetClip("MotionGroup1")!=null){
								CharacterGroup[x].obj.GetComponent<CharacterProperties>().currentIdle = CharacterGroup[x].obj.GetComponent<Animation>().GetClip("MotionGroup1");
							}
						}
						else{
							if(CharacterGroup[x].obj.GetComponent<Animation>().GetClip("Idle")!=null){
								CharacterGroup[x].obj.GetComponent<Animation>().CrossFade("Idle",crossTime);
							}
						}
						// When currentIdle was already set, or was just filled from MotionGroup1,
						// that clip is crossfaded; a character with CharacterProperties but no
						// idle clip gets no crossfade.
						if(CharacterGroup[x].obj.GetComponent<CharacterProperties>()!=null && CharacterGroup[x].obj.GetComponent<CharacterProperties>().currentIdle!=null){
							CharacterGroup[x].obj.GetComponent<Animation>().CrossFade(CharacterGroup[x].obj.GetComponent<CharacterProperties>().currentIdle.name,crossTime);
						}
					}
					else{
						CharacterGroup[x].obj.GetComponent<Animation>().CrossFade(CharacterGroup[x].clipString,crossTime);
					}
				}
				if(CharacterGroup[x].useHeadLookController){
					if(CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>() != null){
						CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>().effect = CharacterGroup[x].headLookControllerEffect;
						if(CharacterGroup[x].headLookControllerTargetObject != null){
							CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>().targetObject = CharacterGroup[x].headLookControllerTargetObject;
						}
						if(CharacterGroup[x].useHeadLookDefaulTargetObject){
							CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>().targetObject = CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
						}
					}
				}
				// For each enabled mount: resolve the object and parent by name, find the mount
				// point, reparent the object and snap it to the point, then apply the optional
				// local offset.
				for(y=0;y<CharacterGroup[x].MountGroup.Length;y++){
					if(CharacterGroup[x].MountGroup[y].useMount){
						if(!CharacterGroup[x].MountGroup[y].mountObj && GameObject.Find(CharacterGroup[x].MountGroup[y].mountObjName)!=null){
							CharacterGroup[x].MountGroup[y].mountObj = GameObject.Find(CharacterGroup[x].MountGroup[y].mountObjName);
						}
						// The fallback parent is the character itself, found again by objName
						// rather than taken from obj.
						if(!CharacterGroup[x].MountGroup[y].parentObj && GameObject.Find(CharacterGroup[x].objName)!=null){
							CharacterGroup[x].MountGroup[y].parentObj = GameObject.Find(CharacterGroup[x].objName).transform;
						}
						if(CharacterGroup[x].MountGroup[y].parentObj){
							// GetComponentsInChildren includes parentObj itself and skips inactive
							// children by default; when several transforms share the name, the
							// last one found wins.
							Transform[] allChildren = CharacterGroup[x].MountGroup[y].parentObj.GetComponentsInChildren<Transform>();
							foreach (Transform child in allChildren) {
								if(child.name==CharacterGroup[x].MountGroup[y].mountPointName){
									CharacterGroup[x].MountGroup[y].mountPoint = child;
								}
							}
						}
						if(CharacterGroup[x].MountGroup[y].mountObj!=null && CharacterGroup[x].MountGroup[y].mountPoint){
							CharacterGroup[x].MountGroup[y].startPosition = CharacterGroup[x].MountGroup[y].mountObj.transform.position;
							// Parenting comes before the position and rotation copy, so the object
							// ends up exactly on the mount point, and the later localPosition
							// offset is measured in the mount point's space.
							CharacterGroup[x].MountGroup[y].mountObj.transform.parent = CharacterGroup[x].MountGroup[y].mountPoint.transform;
							CharacterGroup[x].MountGroup[y].mountObj.transform.position = CharacterGroup[x].MountGroup[y].mountPoint.transform.position;
							CharacterGroup[x].MountGroup[y].mountObj.transform.rotation = CharacterGroup[x].MountGroup[y].mountPoint.transform.rotation;
						}
						if(CharacterGroup[x].MountGroup[y].offset){
							if(CharacterGroup[x].MountGroup[y].mountObj){
								CharacterGroup[x].MountGroup[y].mountObj.transform.localPosition += CharacterGroup[x].MountGroup[y].offSetPosition;
							}
							else{
								Debug.Log ("There's no object assigned to be mounted in event "+gameObject.name+" in sequence "+transform.parent.gameObject.name);
							}
						}
					}
				}
				// Only objects with a Renderer component on themselves can be toggled here.
				for(y=0;y<CharacterGroup[x].RenderGroup.Length;y++){
					if(CharacterGroup[x].RenderGroup[y].useRenderUpdate){
						if(!CharacterGroup[x].RenderGroup[y].renderObj && GameObject.Find(CharacterGroup[x].RenderGroup[y].renderObjName)!=null){
							CharacterGroup[x].RenderGroup[y].renderObj = GameObject.Find(CharacterGroup[x].RenderGroup[y].renderObjName);
						}
						if(CharacterGroup[x].RenderGroup[y].renderObj!=null){
							CharacterGroup[x].RenderGroup[y].renderObj.GetComponent<Renderer>().enabled = CharacterGroup[x].RenderGroup[y].renderState;
						}
					}
				}
			}
			
			
			if(!CameraGroup.cam2 && GameObject.Find(CameraGroup.cam2Name)!=null && CameraGroup.useCameraSwitch){
				CameraGroup.cam2 = GameObject.Find(CameraGroup.cam2Name).GetComponent<Camera>();
			}
			// cam1 is always taken from the MainCamera tag at this moment, not from a stored
			// value, so a chain of these events follows whichever camera the previous one made
			// main.
			if(CameraGroup.useCameraSwitch){
				CameraGroup.cam1 = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
				CameraGroup.cam1Name = GameObject.FindGameObjectWithTag("MainCamera").name;
				if(!CameraGroup.cam2 && GameObject.Find(CameraGroup.cam2Name)!=null){
					CameraGroup.cam2 = GameObject.Find(CameraGroup.cam2Name).GetComponent<Camera>();
				}
				// The custom light group name is used only when the camera has
				// DynamicLoadProperties with useCustomLightgroup set; otherwise the name follows
				// the "_LightGroup" rule.
				if(GameObject.Find(CameraGroup.cam1Name).GetComponent<DynamicLoadProperties>()!=null && GameObject.Find(CameraGroup.cam1Name).GetComponent<DynamicLoadProperties>().useCustomLightgroup){
					CameraGroup.cam1LightsName = GameObject.Find(CameraGroup.cam1Name).GetComponent<DynamicLoadProperties>().customLightgroupName;
				}
				else{
					CameraGroup.cam1LightsName = CameraGroup.cam1Name+"_LightGroup";
				}
				if(GameObject.Find(CameraGroup.cam2Name).GetComponent<DynamicLoadProperties>()!=null && GameObject.Find(CameraGroup.cam2Name).GetComponent<DynamicLoadProperties>().useCustomLightgroup){
					CameraGroup.cam2LightsName = GameObject.Find(CameraGroup.cam2Name).GetComponent<DynamicLoadProperties>().customLightgroupName;
				}
				else{
					CameraGroup.cam2LightsName = CameraGroup.cam2Name+"_LightGroup";
				}
				// The cam2 background is loaded before the cameras are swapped, and its light
				// group is loaded after the swap below.
				if(GameObject.Find(CameraGroup.cam2Name).GetComponent<DynamicLoadProperties>()!=null){
					GameObject.Find(CameraGroup.cam2Name).GetComponent<DynamicLoadProperties>().dynamicallyLoadBG();
				}
				
			}

			// The swap only happens when cam2 is currently disabled, so replaying an event whose
			// camera is already active changes no cameras or tags.
			if(CameraGroup.cam2 && !CameraGroup.cam2.enabled && CameraGroup.useCameraSwitch){
				CameraGroup.cam1.enabled = false;
				CameraGroup.cam2.enabled = true;
				
				// Retagging makes cam2 the object found by the MainCamera tag the next time an
				// event runs.
				CameraGroup.cam1.tag = "Camera";
				CameraGroup.cam2.tag = "MainCamera";
			}
			
			if(CameraGroup.useCameraSwitch){
				if(GameObject.Find(CameraGroup.cam2Name).GetComponent<DynamicLoadProperties>()!=null){ //light enabling for reloading of background.
					GameObject.Find(CameraGroup.cam2Name).GetComponent<DynamicLoadProperties>().dynamicallyLoadLightgroup();
				}
				// Light groups are switched only when both are found, which prevents turning off
				// the old lights without turning on any new ones.
				if(GameObject.Find(CameraGroup.cam1LightsName)!=null && GameObject.Find(CameraGroup.cam2LightsName)){
					CameraGroup.cam1LightGroup = GameObject.Find(CameraGroup.cam1LightsName).transform;
					foreach (Transform lightChild in CameraGroup.cam1LightGroup) {
						if(lightChild.GetComponent<Light>()!=null){
							lightChild.GetComponent<Light>().enabled = false;
						}
					}
					CameraGroup.cam2LightGroup = GameObject.Find(CameraGroup.cam2LightsName).transform;
					foreach (Transform lightChild in CameraGroup.cam2LightGroup) {
						if(lightChild.GetComponent<Light>()!=null){
							lightChild.GetComponent<Light>().enabled = true;
						}
					}
				}
				// Stores the outgoing camera's name in the shared GlobalContext under
				// "PreviousCamera".
				PosScript.GlobalContext.Set("PreviousCamera",CameraGroup.cam1Name);
			}
			
			
			// CUSTOM SCRIPT CALL //
			for(x=0;x<CustomScriptGroup.Length;x++){
				if(CustomScriptGroup[x].useCustomScript){
					playCustomScript(CustomScriptGroup[x].customScriptName);
				}
			}
			////////////////////////
		}

		base.Play ();
	}
	
	/// <summary>
	/// Stop this instance.
	/// </summary>
	public override void Stop (){	
		base.Stop ();
	}
	
	/// <summary>
	/// Returns tempPath unchanged and ignores the clip.
	/// </summary>
	private string getAnimationPath(AnimationClip tempClip, string tempPath){
	    return tempPath;
	}
	
	///////////////////////////////////
	/////   if/then for custom script calls /////
	///////////////////////////////////
	public void playCustomScript(string inScriptName){
		switch(inScriptName){
			case("DominiqueMainRoomMoveForCamera"):
				DominiqueMainRoomMoveForCamera(PosScript.GlobalContext.Get<string>("FlirtLevelString"));
		 		break;
			case("DominiqueMainRoomMoveForCameraStageChange"):
				DominiqueMainRoomMoveForCamera(PosScript.GlobalContext.Get<string>("FlirtLevelPreviousString"));
		 		break;
			default: 
				Debug.LogError("Can't find custom script named : "+inScriptName);
				break;
		}
	}
	
	///////////////////////////////////
	/////   TeleportCameraSwitchMultiEvent-specific custom scripts are below.  This is so we don't have
	/////   to create a second class for events that are similar but need to play custom scripts /////
	///////////////////////////////////
	
	private void DominiqueMainRoomMoveForCamera(string inFlirtLevel){
		GameObject tempDominique = null;
		GameObject tempMalachi = null;
		GameObject tempDominiqueSittingMarker = null;
		string tempDominiqueSittingMarkerString = null;
		AnimationState tempStateBodyDominique;
		// Both states must exist in the character's Animation component, because their blend mode,
		// wrap mode and layer are set without a null check.
		string tempStateNameBodyDominique = "Script_TalkHead_HeadTurnLeftLayer4";
		// Every branch of the level switch below assigns both weights, so these starting values
		// are always replaced.
		float tempStateTargetWeightBodyDominique = 1.0f;
		AnimationState tempStateNodDominique;
		string tempStateNameNodDominique = "Script_TalkHead_HeadTurnUpLayer4";
		float tempStateTargetWeightNodDominique = 1.0f;

		
		//FIND CHARACTER DOMINIQUE AND POSITION MARKER
		tempDominiqueSittingMarkerString = "EventMarker_DominiqueSitting_"+CameraGroup.cam2Name+"_FlirtStage"+inFlirtLevel;
		tempDominiqueSittingMarker = GameObject.Find(tempDominiqueSittingMarkerString);
		tempDominique = GameObject.Find("DominiqueFreyre");
		
		tempStateBodyDominique = tempDominique.GetComponent<Animation>()[tempStateNameBodyDominique];
		tempStateNodDominique = tempDominique.GetComponent<Animation>()[tempStateNameNodDominique];

		//NOD SPINE 3
		tempStateNodDominique.blendMode = AnimationBlendMode.Additive;
		tempStateNodDominique.wrapMode = WrapMode.ClampForever;
		tempStateNodDominique.layer = 17;

		//HEAD SPINE 4
		tempStateBodyDominique.blendMode = AnimationBlendMode.Additive;
		tempStateBodyDominique.wrapMode = WrapMode.ClampForever;
		tempStateBodyDominique.layer = 18;

		//FALLBACK MARKER
		if(!tempDominiqueSittingMarker){
			tempDominiqueSittingMarker = GameObject.Find("EventMarker_DominiqueSitting");
		}
		tempMalachi = GameObject.Find("Malachi");
		
				// The "Malachi" object is scaled to 1.01 only for the over-the-shoulder camera on
				// the other character, and to 1.025 for every other camera.
				switch(CameraGroup.cam2Name){
					case ("Camera_TalkGabriellaOverShoulderDominiquePrefab"):
						tempMalachi.transform.localScale = new Vector3(1.01f,1.01f,1.01f);
						break;
					default:
						tempMalachi.transform.localScale = new Vector3(1.025f,1.025f,1.025f);
						break;
				}
		
		// Weights depend on the level and then on the camera; any camera or level that is not
		// listed gives 0 and 0. For example, level "2" with the Malachi over-the-shoulder camera
		// gives body 0.35 and nod 0.05.
		switch(inFlirtLevel){
			case("1"):
				switch(CameraGroup.cam2Name){
					case ("Camera_TalkGabriellaGroupPrefab"):
						tempStateTargetWeightBodyDominique = 0.15f;
						tempStateTargetWeightNodDominique = 0f;
						break;
					case ("Camera_TalkGabriellaOverShoulderDominiquePrefab"):
						tempStateTargetWeightBodyDominique = 0.0f;
						tempStateTargetWeightNodDominique = 0f;
						break;
					case ("Camera_TalkGabriellaOverShoulderMalachiPrefab"):
						tempStateTargetWeightBodyDominique = 0.30f;
						tempStateTargetWeightNodDominique = 0f;
						break;
					default:
						tempStateTargetWeightBodyDominique = 0.0f;
						tempStateTargetWeightNodDominique = 0f;
						break;
				}
				break;
			case("2"):
				switch(CameraGroup.cam2Name){
					case ("Camera_TalkGabriellaGroupPrefab"):
						tempStateTargetWeightBodyDominique = 0.10f;
						tempStateTargetWeightNodDominique = 0.05f;
						break;
					case ("Camera_TalkGabriellaOverShoulderDominiquePrefab"):
						tempStateTargetWeightBodyDominique = 0.0f;
						tempStateTargetWeightNodDominique = 0f;
						break;
					case ("Camera_TalkGabriellaOverShoulderMalachiPrefab"):
						tempStateTargetWeightBodyDominique = 0.35f;
						tempStateTargetWeightNodDominique = 0.05f;
						break;
					default:
						tempStateTargetWeightBodyDominique = 0.0f;
						tempStateTargetWeightNodDominique = 0f;
						break;
				}
				break;
			case("3"):
				switch(CameraGroup.cam2Name){
					case ("Camera_TalkGabriellaGroupPrefab"):
						tempStateTargetWeightBodyDominique = 0.125f;
						tempStateTargetWeightNodDominique = 0.075f;
						break;
					case ("Camera_TalkGabriellaOverShoulderDominiquePrefab"):
						tempStateTargetWeightBodyDominique = 0.0f;
						tempStateTargetWeightNodDominique = 0f;
						break;
					case ("Camera_TalkGabriellaOverShoulderMalachiPrefab"):
						tempStateTargetWeightBodyDominique = 0.30f;
						tempStateTargetWeightNodDominique = 0.05f;
						break;
					default:
						tempStateTargetWeightBodyDominique = 0.0f;
						tempStateTargetWeightNodDominique = 0f;
						break;
				}
				break;
			case("4"):
				switch(CameraGroup.cam2Name){
					case ("Camera_TalkGabriellaGroupPrefab"):
						tempStateTargetWeightBodyDominique = 0.10f;
						tempStateTargetWeightNodDominique = 0.0f;
						break;
					case ("Camera_TalkGabriellaOverShoulderDominiquePrefab"):
						tempStateTargetWeightBodyDominique = 0.0f;
						tempStateTargetWeightNodDominique = 0f;
						break;
					case ("Camera_TalkGabriellaOverShoulderMalachiPrefab"):
						tempStateTargetWeightBodyDominique = 0.15f;
						tempStateTargetWeightNodDominique = 0.05f;
						break;
					default:
						tempStateTargetWeightBodyDominique = 0.0f;
						tempStateTargetWeightNodDominique = 0f;
						break;
				}
				break;
			default:
				tempStateTargetWeightBodyDominique = 0f;
				tempStateTargetWeightNodDominique = 0f;
				break;
		}
				
		//TELEPORT DOMINIQUE AND ALTER ANIMATION STATES MANUALLY
		tempDominique.transform.position = tempDominiqueSittingMarker.transform.position;

		tempDominique.transform.rotation = tempDominiqueSittingMarker.transform.rotation;

		// Blend fades each state toward its target weight over 0.001 seconds, so the new pose
		// appears almost at once together with the teleport.
		tempDominique.GetComponent<Animation>().Blend(tempStateBodyDominique.name,tempStateTargetWeightBodyDominique,0.001f);
		tempDominique.GetComponent<Animation>().Blend(tempStateNodDominique.name,tempStateTargetWeightNodDominique,0.001f);

	}
	
}
