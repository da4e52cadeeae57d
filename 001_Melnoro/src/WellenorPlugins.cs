/*
 * Five scene events act when played: one turns off a camera and the lights in its light group, one
 * instantiates a prefab and wires hover, animation-preloader and shadow-plane helpers onto it, one
 * strips clips and helper nodes from found objects and destroys them before freeing unused assets,
 * one unparents and moves an object, and one sets or eases a renderer's emission color. During
 * editing, Reload copies each object reference's name into its name field, so Play can re-find the
 * object with GameObject.Find when the reference is lost. Several targets can instead be named at
 * run time by EventArg keys read from PosScript.GlobalContext.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Reflection;

/// <summary>
/// Turns a camera off when played. If the reference is empty, the camera is found through
/// disableCameraName, so that name must match a scene object.
/// </summary>
public class DisableCameraEvent : GameEvent
{

	public bool muteEvent;
	
	public Camera disableCamera;
	public string disableCameraName;

	public bool turnOffLights;
	/// <summary>
	/// Holds the object named after the camera plus "_LightGroup". It is looked up again on every
	/// Play that turns lights off.
	/// </summary>
	private Transform camLightGroup;

	/// <summary>
	/// Copies the referenced camera's name into disableCameraName, so a later Play can still find
	/// the camera by name after the reference is lost.
	/// </summary>
	public override void Reload()
	{
		if((disableCamera)&&(disableCamera.name != disableCameraName))
		disableCameraName   = disableCamera.name;
	}


	public override void Play()
	{
		if(!muteEvent)
		{

			// Re-finds the camera by name only when the reference is empty and an active object
			// with that name exists. That object must carry a Camera for the next step.
			if((!disableCamera)&&(GameObject.Find(disableCameraName) != null))
			disableCamera		= GameObject.Find(disableCameraName).GetComponent<Camera>();



			if(disableCamera.enabled)
			disableCamera.enabled = false;
		

			if(turnOffLights)
			{
				
				// The light group is found by naming convention: a camera named "CamA" uses the
				// object "CamA_LightGroup". That object must exist, because its transform is read
				// without a check.
				camLightGroup = GameObject.Find(disableCameraName + "_LightGroup").transform;

				// Iterating a Transform visits only its direct children, so lights nested deeper
				// stay on. Every direct child must carry a Light component.
				foreach (Transform camLight in camLightGroup)
				{
					if(camLight.GetComponent<Light>().enabled)
					camLight.GetComponent<Light>().enabled = false;
				}
			     
			}
						
			
		}

		// Runs even when muted, so the base GameEvent is still played.
		base.Play();
    }

	public override void Stop()
	{
		base.Stop();
	}
}

/// <summary>
/// Settings that DynamicLoadEvent copies onto a HoverGameObject component it adds to the loaded
/// instance or to one of its descendants.
/// </summary>
[System.Serializable]
public class DynamicLoadEventHoverGameObject
{
	public GameObject  obj;
	/// <summary>
	/// When set, names the descendant of the loaded instance that gets the hover component, instead
	/// of the instance itself.
	/// </summary>
	public string objName;
	public string HoverCursor    		= "Pointer";
	public string HotspotKey;
	public string SubroutineName;
	public bool HideOnBusy;
	public bool useLayerChange;
	public int newLayer;
	/// <summary>
	/// Filled in by Play with the component it configured.
	/// </summary>
	[HideInInspector]
	public HoverGameObject hoverScript;
}

[System.Serializable]
public class DynamicLoadEventShadowPlaneManager
{
	/// <summary>
	/// An empty value makes DynamicLoadEvent track "player:Hips".
	/// </summary>
	public string trackingObject;
	public bool useCustomShadowPrefab;
	public string customShadowPrefab;
}

/// <summary>
/// When played, instantiates a named prefab into a scene group, unless an active object with the
/// final instance name already exists. It then attaches optional helpers to whatever object carries
/// that name.
/// </summary>
public class DynamicLoadEvent : GameEvent
{
	/// <summary>
	/// Each value selects a Resources folder under "DynamicLoad" and the scene group the instance
	/// is parented to.
	/// </summary>
	public enum LoadOptionsEnum
	{
		Character,
		OtherCamera,
		Item,
		Background,
		OtherLight,
		Audio,
		Inset,
		Effects,
		Interaction,
		Light_mobile,
	}

	/// <summary>
	/// A value other than None makes Play read a string from PosScript.GlobalContext under the
	/// value's own name; for example, EventArg3 reads the key "EventArg3".
	/// </summary>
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

    // Objects the event uses to complete it's objective.
	public bool muteEvent;
	
	public LoadOptionsEnum   objectType;
	public string            nameOfObject;
	/// <summary>
	/// Optional rename for the instance. When empty, the instance keeps the resolved source name.
	/// </summary>
	public string            newObjectName;
	/// <summary>
	/// Optional path segment between the type folder and the object name in the Resources path.
	/// </summary>
	public string            subfolderName;
	public GameObject        startingPositionMarker;
	public string            startingPositionMarkerName;
	public argsEnum nameOfObjectArgument = argsEnum.None;
	public argsEnum newObjectNameArgument = argsEnum.None;
	public argsEnum subfolderNameArgument = argsEnum.None;
	
	public bool useCustomAnimationPreloaders;
	/// <summary>
	/// Names of preloader prefabs under "DynamicLoad/AnimationPreloaders", or of scene objects with
	/// those names to reuse.
	/// </summary>
	public string[] customAnimationPreloaders;

	public bool useHoverGameObject;

	public DynamicLoadEventHoverGameObject hoverGameObject;

	public bool useShadowPlaneManager;

	public DynamicLoadEventShadowPlaneManager shadowPlaneSettings;
	private string defaultShadowPlaneTrackingObject = "player:Hips";
	
    // Private variables.
	private string      objectFolder;
	
	/// <summary>
	/// Holds the object most recently instantiated by LoadObject; NameObject renames it.
	/// </summary>
	private GameObject  instanceObject1;
	/// <summary>
	/// Holds the preloader most recently reused or instantiated in Play.
	/// </summary>
	private GameObject  instanceObject2;
	
	private string    objFinalName;
	private string newObjectFinalName;
	private string subfolderFinalName;
	/// <summary>
	/// The name the instance ends up with. It is used both to skip loading when such an object
	/// already exists and to find the object afterwards.
	/// </summary>
	private String instanceName;
	
	//Tracking
	private GameObject instanceObj;

	//for loop counter
	private int x = 0;

	public void Start()
	{

	}

	// This function is called when making changes
	// during editing.
	public override void Reload()
	{
		// Keeps startingPositionMarkerName in step with the referenced marker, so Play can find
		// the marker by name later.
		if((startingPositionMarker)&&(startingPositionMarker.name != null)&&(startingPositionMarker.name != startingPositionMarkerName))
		startingPositionMarkerName     = startingPositionMarker.name;

		
	}

	// This ifunction is called when the event is
	// started.
	public override void Play()
	{
		if(!muteEvent)
		{
  
		// Set the parent folder.
        switch(objectType)
        {
            // All ten LoadOptionsEnum values have a case, so objectFolder is always set. It serves
            // as both the Resources folder name and the name of the root object created below.
            case LoadOptionsEnum.Audio:         objectFolder = "Audio";
                break;
            case LoadOptionsEnum.Character:     objectFolder = "Characters";
                break;
            case LoadOptionsEnum.OtherCamera:   objectFolder = "Cameras";
                break;
            case LoadOptionsEnum.Inset:         objectFolder = "Insets";
                break;
            case LoadOptionsEnum.Item:          objectFolder = "Items";
                break;
            case LoadOptionsEnum.Background:    objectFolder = "Backgrounds";
                break;
            case LoadOptionsEnum.OtherLight:    objectFolder = "Lights";
                break;
			case LoadOptionsEnum.Effects:       objectFolder = "Effects";
				break;
			case LoadOptionsEnum.Interaction:   objectFolder = "Interactions";
				break;
             case LoadOptionsEnum.Light_mobile:    objectFolder = "Lights_mobile";
				break;
        }
		
		
		
		
		
		
		//Find the starting position marker
		if(!startingPositionMarker){
			// The marker is looked up by name only when no reference is set. If none is found, the
			// instance keeps its prefab pose.
			startingPositionMarker = GameObject.Find(startingPositionMarkerName);
		}

		// Create the folder if it does not exist.
		if(GameObject.Find(objectFolder) == null)
		{
					
			// Creates an empty root object named after the folder, such as "Items". Find sees only
			// active objects, so an inactive root does not prevent a second one from being made.
			new GameObject(objectFolder);
						
		}
		// Argument values replace the inspector strings. They are resolved on every Play, so the
		// same event can load different objects.
		if(nameOfObjectArgument != argsEnum.None)
		{
		objFinalName = PosScript.GlobalContext.Get<string>(nameOfObjectArgument.ToString());
		}else{
		objFinalName = nameOfObject;
		}
		if(newObjectNameArgument != argsEnum.None)
		{
		newObjectFinalName = PosScript.GlobalContext.Get<string>(newObjectNameArgument.ToString());
		}else{
		newObjectFinalName = newObjectName;
		}
		// A null or empty rename means the instance keeps the source name: nameOfObject "Lamp"
		// with no newObjectName gives instanceName "Lamp".
		if(newObjectFinalName == null || newObjectFinalName.Equals(String.Empty))
		{
			instanceName = objFinalName;
		}else{
			instanceName = newObjectFinalName;
		}
		if(subfolderNameArgument != argsEnum.None)
		{
		subfolderFinalName = PosScript.GlobalContext.Get<string>(subfolderNameArgument.ToString());
		}else{
		subfolderFinalName = subfolderName;
		}
		
		// Passes the Resources folder and the parent group. Two types differ: Backgrounds go under
		// "Geo" and Lights_mobile under "Lights". The group object must already exist in the
		// scene.
		if(objectFolder == "Characters"){
			LoadObject("Characters", "Characters");
		}
		if(objectFolder == "Audio"){
			LoadObject("Audio", "Audio");
		}
		if(objectFolder == "Cameras"){
			LoadObject("Cameras", "Cameras");
		}
		if(objectFolder == "Backgrounds"){
			LoadObject("Backgrounds", "Geo");
		}
		if(objectFolder == "Effects"){
			LoadObject("Effects", "Effects");
		}
		if(objectFolder == "Insets"){
			LoadObject("Insets", "Insets");
		}
		if(objectFolder == "Interactions"){
			LoadObject("Interactions", "Interactions");
		}
		if(objectFolder == "Items"){
			LoadObject("Items", "Items");
		}
		if(objectFolder == "Lights"){
			LoadObject("Lights", "Lights");
		}
		if(objectFolder == "Lights_mobile"){
			LoadObject("Lights_mobile", "Lights");
		}
		// The lookup is by name, so the helper setup below also runs when LoadObject skipped
		// loading because the instance was already present.
		instanceObj = GameObject.Find(instanceName);
		if(instanceObj){

			//animation attempt
			if(useCustomAnimationPreloaders){
				UnityEngine.Object obj = null;
				// A preloader already in the scene is reused, which stops returning to a scene
				// from loading a duplicate.
				for(x=0; x < customAnimationPreloaders.Length; x++){
				//don't reload them if they returning to a scene!
				if(GameObject.Find(customAnimationPreloaders[x])){
				instanceObject2 = GameObject.Find(customAnimationPreloaders[x]) as GameObject;
				}else{
				obj = Resources.Load("DynamicLoad/AnimationPreloaders/" + customAnimationPreloaders[x]);
				instanceObject2 = Instantiate(obj) as GameObject;
				}
				// The preloader is bound to the instance by name before animPreloader is called.
				instanceObject2.GetComponent<SceneAnimationList>().objectName = instanceName;
				instanceObject2.GetComponent<SceneAnimationList>().animPreloader();
				// Renaming drops the "(Clone)" suffix that Instantiate adds, so the Find above
				// reuses this object on a later Play.
				instanceObject2.transform.name = customAnimationPreloaders[x];
				instanceObject2.transform.parent = GameObject.Find("Characters").transform;
				}
			}

			if(useHoverGameObject){
				// By default the hover component goes on the instance itself.
				hoverGameObject.obj = instanceObj;
				
					if(hoverGameObject.objName != null && !hoverGameObject.objName.Equals(String.Empty))
					{
						// GetComponentsInChildren includes the instance itself. If several objects
						// match, the last one in the returned order wins.
						Transform[] t = instanceObj.GetComponentsInChildren<Transform>();
						foreach(Transform tObj in t) {
							if(tObj.name == hoverGameObject.objName){
								hoverGameObject.obj = tObj.gameObject;							
							}
						}
					}

				// An existing HoverGameObject is reused and overwritten rather than duplicated.
				if(hoverGameObject.obj.GetComponent<HoverGameObject>() == null)
				hoverGameObject.obj.AddComponent<HoverGameObject>();
				
				hoverGameObject.hoverScript					= hoverGameObject.obj.GetComponent<HoverGameObject>();
				hoverGameObject.hoverScript.HotspotKey		= hoverGameObject.HotspotKey;
				hoverGameObject.hoverScript.SubroutineName	= hoverGameObject.SubroutineName;
				hoverGameObject.hoverScript.HoverCursor		= hoverGameObject.HoverCursor;
				hoverGameObject.hoverScript.HideOnBusy		= hoverGameObject.HideOnBusy;

				if(hoverGameObject.useLayerChange){
				hoverGameObject.obj.layer = hoverGameObject.newLayer;
				}

			}

			// Acts only when an active object named "ShadowPlaneManager" with a ShadowPlaneManager
			// component exists; otherwise the setting is silently ignored.
			if(useShadowPlaneManager)
				if(GameObject.Find("ShadowPlaneManager")){
				if(GameObject.Find("ShadowPlaneManager").GetComponent<ShadowPlaneManager>() != null)
				{
				
				string finalShadowPlaneTrackingObject = defaultShadowPlaneTrackingObject;
				
				// Falls back to "player:Hips" unless a tracking object is named.
				if(shadowPlaneSettings.trackingObject != null && !shadowPlaneSettings.trackingObject.Equals(String.Empty))
				{
					finalShadowPlaneTrackingObject = shadowPlaneSettings.trackingObject;
				}

				if(shadowPlaneSettings.useCustomShadowPrefab){
					GameObject.Find("ShadowPlaneManager").GetComponent<ShadowPlaneManager>().addCharacter(instanceObj, finalShadowPlaneTrackingObject, shadowPlaneSettings.customShadowPrefab);
				}else{
					// An empty string is passed when no custom shadow prefab is wanted.
					GameObject.Find("ShadowPlaneManager").GetComponent<ShadowPlaneManager>().addCharacter(instanceObj, finalShadowPlaneTrackingObject, String.Empty);
				}
				
				
				}
				}
		}
		
		}
		base.Play();
	}
	
	/// <summary>
	/// Called by LoadObject right after Instantiate. When a rename is set, it also replaces
	/// objFinalName, so the preloader lookup in LoadObject uses the new name: "Lamp" renamed
	/// "Lamp2" looks for "Lamp2_SceneAnimationPreloader".
	/// </summary>
	public void NameObject()
	{
		if(!String.IsNullOrEmpty(newObjectFinalName))
		{
			instanceObject1.name = newObjectFinalName;
			objFinalName = newObjectFinalName;
		}else{
			instanceObject1.name = objFinalName;
		}
	}

	/// <summary>
	/// Uses the first source that returns an asset: the environment map when one exists, then the
	/// "_mobile" folder, then the plain folder. For Items with subfolder "Room" and name "Key", it
	/// tries "DynamicLoad/Items_mobile/Room/Key" and then "DynamicLoad/Items/Room/Key".
	/// </summary>
	private void LoadObject(string inFolder, string inGroup)
    {
			// Does nothing if an active object already has the instance name, so repeated plays do
			// not duplicate it.
			if (GameObject.Find(instanceName) == null)
    				{
					UnityEngine.Object localObject = null;
					if (PosEnvironmentMap.HasEnvironmentMap())
    	            		{
                		localObject = PosEnvironmentMap.GetDynamicObject(objectType, subfolderFinalName, objFinalName);
                		}

					if (localObject == null)
					{
        				// The subfolder segment is left out only when the subfolder name equals
        				// the empty string.
        				if (subfolderFinalName != String.Empty)
        				{
						if (localObject == null)
        					localObject =  Resources.Load("DynamicLoad/" + inFolder + "_mobile/" + subfolderFinalName + "/" + objFinalName);
						if (localObject == null)
               						localObject = Resources.Load("DynamicLoad/" + inFolder + "/" + subfolderFinalName + "/" + objFinalName);
         				}
					else
        				{
	         				if (localObject == null)
        						localObject =  Resources.Load("DynamicLoad/" + inFolder + "_mobile/" + objFinalName);
	         				if (localObject == null)
               						localObject = Resources.Load("DynamicLoad/" + inFolder + "/" + objFinalName);
            				}
					}
            				if(localObject != null)
            				{
                			instanceObject1 = Instantiate(localObject) as GameObject;
							NameObject();
                			// The pose is copied before parenting; Unity keeps world pose when the
                			// parent is set, so the marker position holds.
                			if(startingPositionMarker)
                			{
                    		instanceObject1.transform.position =  startingPositionMarker.transform.position;
                    		instanceObject1.transform.rotation    = startingPositionMarker.transform.rotation;
                			}
                			instanceObject1.transform.parent = GameObject.Find(inGroup).transform;
							// An optional scene preloader named after the final object name is run
							// for the new instance.
							if(GameObject.Find(objFinalName + "_SceneAnimationPreloader")){
							GameObject.Find(objFinalName + "_SceneAnimationPreloader").GetComponent<SceneAnimationList>().animPreloader();
							}
            				}
            				else
            				{
            			    	// On failure only a log line is written and nothing is thrown.
            			    	Debug.Log("Error, could not instantiate resource object " + objFinalName);
            				}
    				}
    }

	public override void UpdateState()
	{
	
	}


    	public override void Stop()
    	{
     		base.Stop();
   	}
}

/// <summary>
/// One entry of DynamicUnloadEvent's list. It says how to find the object (by reference, by name,
/// by argument, or as a named descendant of a parent) and what to strip from it.
/// </summary>
[System.Serializable]
	public class DynamicUnloadEventObject
	{

		public bool                    mute;
		public GameObject              obj;
		public string                  objName;
		public DynamicUnloadEvent.argsEnum objArgument = DynamicUnloadEvent.argsEnum.None;
		public GameObject              parentObj;
		public string				   parentObjName;
		public DynamicUnloadEvent.argsEnum parentObjArgument = DynamicUnloadEvent.argsEnum.None;
		/// <summary>
		/// Defaults to true. When false, the object survives but can still have its clips and nodes
		/// stripped.
		/// </summary>
		public bool                    removeObject = true;
		public bool                    removeCharacterNodes;
		/// <summary>
		/// Clip names to remove from the object's Animation component. A non-empty list requires
		/// that component to be present.
		/// </summary>
		public List<string>            animationList;
		public bool                    isAnimationPreloader;
	}

/// <summary>
/// On each Play, processes every unmuted entry in list order. Halfway through the event's duration
/// it asks Unity to unload unused assets, and it forces a garbage collection on Stop.
/// </summary>
public class DynamicUnloadEvent : GameEvent
{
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
		EventArg16,
		EventArg17,
	}

	public bool muteEvent;
	
    public List<DynamicUnloadEventObject> objectList;
	
	/// <summary>
	/// Guards UpdateState so the asset unload runs once per Play.
	/// </summary>
	private bool unloadCalled;
	private double unloadTime;

	private int x;
	private int y;

    // This function is called when making changes
    // during editing.
    public override void Reload()
    {
		
		
		
		// Keeps each entry's names in step with its references, so Play can find the objects by
		// name.
		for(x = 0; x < objectList.Count; x++){			
			if((objectList[x].obj)&&(objectList[x].obj.name != objectList[x].objName))
			objectList[x].objName     = objectList[x].obj.name;
			if((objectList[x].parentObj)&&(objectList[x].parentObj.name != objectList[x].parentObjName))
			objectList[x].parentObjName = objectList[x].parentObj.name;
		}
		
	}

	public void Start()
	{

	}

	// This ifunction is called when the event is
	// started.
	public override void Play()
	{
		if(!muteEvent)
		{



			// Reset so that each Play triggers one asset unload.
			unloadCalled = false;

			// Sets the unload point to half the event's duration: for a 4000 ms duration, the
			// unload fires once time passes 2000 ms.
			unloadTime = (duration.TotalMilliseconds / 2);
			

		
			for(x = 0; x < objectList.Count;x++){
			if(!objectList[x].mute){
				
			// The named parent is used only when no parent argument is set; an argument always
			// overrides it.
			if((!objectList[x].parentObj)&&(GameObject.Find(objectList[x].parentObjName) != null)&&(objectList[x].parentObjArgument == argsEnum.None))
			objectList[x].parentObj					= GameObject.Find(objectList[x].parentObjName);
			
			//if we have any arguments for it, then update with arguments;
			
				
				if(objectList[x].parentObjArgument != argsEnum.None)
					{
					objectList[x].parentObjName  = PosScript.GlobalContext.Get<string>(objectList[x].parentObjArgument.ToString());
					objectList[x].parentObj = GameObject.Find(objectList[x].parentObjName);
					
					}
			
			//check for a parent object found
			if(objectList[x].parentObj){
				// With a parent found, the object is the matching descendant or the parent itself,
				// and the last match wins. If nothing matches, obj keeps whatever it held before.
				if(objectList[x].objArgument != argsEnum.None)
				objectList[x].objName = PosScript.GlobalContext.Get<string>(objectList[x].objArgument.ToString());
				Transform[] t = objectList[x].parentObj.transform.GetComponentsInChildren<Transform>();
					foreach (Transform tObj in t) {
						if(tObj.name == objectList[x].objName){
							objectList[x].obj = tObj.gameObject;
						}
					}
				
			}else{
			
			// Without a parent, the object is found globally, by name or by argument.
			if((!objectList[x].obj)&&(objectList[x].objArgument == argsEnum.None))
			objectList[x].obj					= GameObject.Find(objectList[x].objName);
			//if we have any arguments for it, then update with arguments;
			if(objectList[x].objArgument != argsEnum.None)
				{
				objectList[x].objName			 = PosScript.GlobalContext.Get<string>(objectList[x].objArgument.ToString());
				objectList[x].obj				= GameObject.Find(objectList[x].objName);
				}
			
			
			}
			
			// Helper nodes are found by the object's name plus fixed suffixes; for "Bob" this
			// includes "Bob_XAITProbe" and "BobClick_XAITProbe".
			if((objectList[x].obj) && objectList[x].removeCharacterNodes){
			
			//destroy character nodes
			removeCharacterNodes(objectList[x].obj.name + "_BaseAnimationPreloader(Clone)");
			removeCharacterNodes(objectList[x].obj.name + "_XAITProbe");
			removeCharacterNodes(objectList[x].obj.name + "Click_XAITProbe");
			removeCharacterNodes(objectList[x].obj.name + "_PathFromCurveTurnBlendTargetMarker");
			removeCharacterNodes(objectList[x].obj.name + "_PathFromCurveTurnTargetMarker");
			removeCharacterNodes(objectList[x].obj.name + "_PathFromCurveTurnWaypointMarker");
			removeCharacterNodes(objectList[x].obj.name + "_PathFromCurveTurnNextWaypointMarker");
			removeCharacterNodes(objectList[x].obj.name + "_PathFromCurveTurnPreviousWaypointMarker");
			}
			
			
			if(objectList[x].obj)
			{
				
				//remove animations
				for(y = 0; y < objectList[x].animationList.Count;y++)
				{
					// Only clips present on the object are removed, so unknown names are skipped.
					if(objectList[x].obj.GetComponent<Animation>().GetClip(objectList[x].animationList[y]) != null)
					{
					objectList[x].obj.GetComponent<Animation>().RemoveClip(objectList[x].animationList[y]);
					}
				}

				
			}

			if(objectList[x].obj && objectList[x].isAnimationPreloader){
			
				if(objectList[x].obj.GetComponent<SceneAnimationList>() != null){
				objectList[x].obj.GetComponent<SceneAnimationList>().unloadClips();
				}
			
			}

			// Destruction comes last, after clips, helper nodes and preloader clips have been
			// released.
			if((objectList[x].obj)&&(objectList[x].removeObject)){
			Destroy(objectList[x].obj);
			}
			
			}
			}
		

		}

		base.Play();
	}

	public override void UpdateState()
	{
	
	// Checked every update; the unload runs at most once, after half the duration.
	if((!muteEvent)&&(this.time.TotalMilliseconds > unloadTime)&&(!unloadCalled))
	{
		unloadCalled = true;

		Resources.UnloadUnusedAssets();
	}
	
	}


	public override void Stop()
	{
		// Forces a full collection when the event ends, after the destroys and asset unload.
		GC.Collect();
		base.Stop();
	}
	
		/// <summary>
		/// Destroys the active object with exactly that name if one exists; missing names are
		/// ignored.
		/// </summary>
		void removeCharacterNodes(string inName)
		{
			GameObject tempObject = GameObject.Find(inName);
			if(tempObject)
			{
				Destroy(tempObject);
			}
		}

}



//
// This file defines the disMount event.  This can disMount an object 
// for a given duration.
//

public class DisMountEvent : GameEvent
{
	/// <summary>
	/// None leaves a target to its reference or name. Other values are read from
	/// PosScript.GlobalContext under the value's own name.
	/// </summary>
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

    // Objects the event uses to complete it's objective.
	public bool muteEvent;
	
    public GameObject disMountObj;
    public string     disMountObjName;
    public argsEnum   disMountObjArgument;
    public GameObject parentObj;
    public string     parentObjName;
    public argsEnum   parentObjArgument;
    /// <summary>
    /// When true, the object is destroyed on Stop rather than on Play.
    /// </summary>
    public bool       destroyOnDisMount = false;

    public Vector3    destination    = new Vector3(0, 0, 0);

    public bool reposition;
    public bool dismountToMarker;
    public GameObject dismountMarker;
    public string dismountMarkerName;
	public argsEnum   dismountMarkerArgument;

    // This function is called when making changes
    // during editing.
    public override void Reload()
    {
        // Keeps each name field in step with its reference, so Play can find the objects after
        // references are lost.
        if((disMountObj)&&(disMountObj.name != null)&&(disMountObj.name != disMountObjName))
            disMountObjName     = disMountObj.name;
        if((parentObj)&&(parentObj.name != null)&&(parentObj.name != parentObjName))
            parentObjName     = parentObj.name;
		if((dismountMarker)&&(dismountMarker.name != null)&&(dismountMarker.name != dismountMarkerName))
            dismountMarkerName     = dismountMarker.name;
    }

    // This ifunction is called when the event is
    // started.
    public override void Play()
    {
		
		if(!muteEvent)
		{
			// Find the object if a change to the scripts
			// references is made/
			if((!disMountObj)&&(GameObject.Find(disMountObjName) != null))
				disMountObj					= GameObject.Find(disMountObjName);
			//if we have any arguments for it, then update with arguments;
			if(!disMountObjArgument.ToString().Equals("None"))
				{
				// A non-None argument overrides both the reference and the name. If no active
				// object has that name, disMountObj becomes null and nothing is moved.
				disMountObj					= GameObject.Find(PosScript.GlobalContext.Get<string>(disMountObjArgument.ToString()));
				}
				
				
			if((!parentObj)&&(GameObject.Find(parentObjName) != null))
			parentObj					= GameObject.Find(parentObjName);
			//if we have any arguments for it, then update with arguments;
			if(!parentObjArgument.ToString().Equals("None"))
				{
				parentObj				= GameObject.Find(PosScript.GlobalContext.Get<string>(parentObjArgument.ToString()));
				}
			
	
			if(!dismountMarker)
			{
				// Lookup is by name only when no marker reference is set.
				dismountMarker = GameObject.Find(dismountMarkerName);
			}
	
			if(disMountObj)
			{	
				// Detaching makes it a root object; Unity keeps its world pose when the parent is
				// cleared.
				disMountObj.transform.parent = null;

			if(reposition){
			disMountObj.transform.position = destination;
			}
			
			// Applied after reposition, so when both are on, the marker's pose wins over
			// destination.
			if(dismountToMarker && dismountMarker)
			{
				disMountObj.transform.position = dismountMarker.transform.position;
                    disMountObj.transform.rotation = dismountMarker.transform.rotation;
			}
			
			}
		}

        base.Play();
    }

    // This ifunction is called when the event is
    // ended.
    public override void Stop()
    {
  	
		// Destroys on Stop, so the detached object stays in the scene for the event's duration.
		if(!muteEvent){
			if(destroyOnDisMount){
			Destroy(disMountObj);
			}
		}
  	
        base.Stop();
    }
}




//
// This file defines the emissiveColorChange event.  This events controls
// the color of a rendered object of type emissive.  This is example where
// you might set the glowing color of a neon sign.
//



public class EmissiveColorChangeEvent : GameEvent
{
	/// <summary>
	/// Arg1 to Arg4 pick the EventArg1 to EventArg4 key that holds the target's name.
	/// </summary>
	public enum ArgsEnum
	{
		None,
		Arg1,
		Arg2,
		Arg3,
		Arg4,
	}

    // Objects the event uses to complete it's objective.
    public GameObject target;
    public string     targetName;
    public bool gradualShift = true;
    public bool checkGlobalShift = false;

    // Private variables
	public Color endColor;
    private Color tempColor;
    /// <summary>
    /// Update moves 1/shiftTime of the remaining distance each frame. With 20, a channel going from
    /// 0 to 1 reads 0.05 after one frame and 0.0975 after two.
    /// </summary>
    private float shiftTime = 20;
    private bool shiftColors = false;
    private bool usingArg = false;
	public ArgsEnum ArgsNames = ArgsEnum.None;
	
	private bool argument1;
	private bool argument2;
	private bool argument3;
	private bool argument4;

    // This function is called when making changes
    // during editing.
    public override void Reload()
    {
        // Keeps targetName in step with the referenced target, so Play can find it by name.
        if((target)&&(target.name != targetName))
            targetName     = target.name;
    }

    // This ifunction is called when the event is
    // started.
    public override void Play()
    {
	
	// When on, the global "ColorChangeGradual" boolean replaces gradualShift, and that value stays
	// in the field for later plays.
	if(checkGlobalShift){
	gradualShift = PosScript.GlobalContext.Get<bool>("ColorChangeGradual");
	}
	
		switch(ArgsNames){
		case ArgsEnum.None:
			usingArg = false;
			break;
		case ArgsEnum.Arg1:
			argument1 = true;
			break;
		case ArgsEnum.Arg2:
			argument2 = true;
			break;
		case ArgsEnum.Arg3:
			argument3 = true;
			break;
		case ArgsEnum.Arg4:
			argument4 = true;
			break;
		}
		
		// If more than one flag is set, later assignments below overwrite earlier ones, so the
		// highest-numbered argument decides the name.
		if((argument1) || (argument2) || (argument3) || (argument4))
		usingArg = true;
		
		if(usingArg)
		{
			if(argument1)
				targetName = PosScript.GlobalContext.Get<string>("EventArg1");
			if(argument2)
				targetName = PosScript.GlobalContext.Get<string>("EventArg2");
			if(argument3)
				targetName = PosScript.GlobalContext.Get<string>("EventArg3");
			if(argument4) 
				targetName = PosScript.GlobalContext.Get<string>("EventArg4");
		}

        // Find the object if a change to the scripts
        // references is made/
        if((!target) || (usingArg))
            target         = GameObject.Find(targetName);


		// Instant mode writes endColor to "_Emission" at once. Renderer.material gives this
		// renderer its own material instance, so other users of a shared material are unchanged.
		if ( gradualShift == false )
		{
		
        target.GetComponent<Renderer>().material.SetColor("_Emission",endColor);
		}
		else
		{
		tempColor = target.GetComponent<Renderer>().material.GetColor("_Emission");

		// Gradual mode only arms the blend, which Update then performs each frame until Stop.
		shiftColors = true;
		}
        base.Play();
    }

/// <summary>
/// Lerps from the material's current emission each frame, so the step shrinks as the color nears
/// endColor and approaches it geometrically.
/// </summary>
void Update()
{

	if(shiftColors){
	
	tempColor = Color.Lerp(target.GetComponent<Renderer>().material.GetColor("_Emission"),
			endColor,
			1/shiftTime);

	target.GetComponent<Renderer>().material.SetColor("_Emission", tempColor);
	
	}
}

    // This ifunction is called when the event is
    // ended.
    public override void Stop()
    {
		// Stopping freezes the blend wherever it has reached; the color is not snapped to
		// endColor.
		shiftColors = false;
        base.Stop();
    }
}
