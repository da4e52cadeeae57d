/*
 * Fades material colors on one or several targets over the event's duration, shaping progress with
 * AnimationCurves. Play resolves the targets by name, by an EventArg name from the global context,
 * or as named descendants of a parent. It then copies their material arrays and records start
 * colors. UpdateState advances a timer and writes curve-blended colors back, and Stop applies the
 * curve's end point. Without a curve, the end color is set at once in Play. The file also declares
 * serializable holders for mesh-renderer toggles and per-axis camera gate curves.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One target of a multi-target fade. Reload keeps the name strings matching the references, and a
/// set parent makes Play search its descendants for targetName.
/// </summary>
[System.Serializable]
public class MaterialColorChangeWithCurveEventTarget
{
	public GameObject target;
	public string targetName;
	public GameObject parentObj;
	public string parentObjName;
}

[System.Serializable]
public class MaterialColorChangeWithCurveMaterialList
{
	public Material[] mats;
}

/// <summary>
/// One slot fade: materialIndex picks the slot, and multipleTargetListIndex picks which target's
/// copied material array the entry writes to. Play fills the hidden startColor and newColor.
/// </summary>
[System.Serializable]
public class MaterialColorChangeWithCurveEventMaterial
{
	public bool useMaterialChange = false;
	public int materialIndex = 0;
	public Color endColor;
	public bool useGlobalEndColor;
	public bool useBlendCurve = false;
	public bool useGlobalBlendCurve;
	/// <summary>
	/// Maps progress from 0 to 1 to a blend weight; the default eases in and out between 0 and 1.
	/// </summary>
	public AnimationCurve blendCurve = AnimationCurve.EaseInOut(0.0f,0.0f,1.0f,1.0f);
	public int multipleTargetListIndex = 0;
	
	[HideInInspector]
	public Color startColor;
	[HideInInspector]
	public Color newColor;
}

public class MaterialColorChangeWithCurveEvent : GameEvent
{
		public enum ArgsEnum
		{
				None,
				Arg1,
				Arg2,
				Arg3,
				Arg4
		}

		public bool muteEvent = false;
		public GameObject target;
		public string targetName;
		public GameObject parentObj;
		public string parentObjName;
		public bool useMultipleTargets = false;
		public List<MaterialColorChangeWithCurveEventTarget> multipleTargetList;
		/// <summary>
		/// Number of material arrays Play builds, either the target list's count or 1. UpdateState
		/// and Stop loop over it, so they rely on Play having run first.
		/// </summary>
		public int totalObjs;

		/// <summary>
		/// One copied material array per target, at the same index as multipleTargetList.
		/// </summary>
		public List<MaterialColorChangeWithCurveMaterialList> materialList = new List<MaterialColorChangeWithCurveMaterialList> ();
		public Color endColor = Color.white;
		private bool usingArg = false;
		public ArgsEnum ArgsNames;
		private bool argument1 = false;
		private bool argument2 = false;
		private bool argument3 = false;
		private bool argument4 = false;
		public bool useBlendCurve = false;
		public AnimationCurve blendCurve = AnimationCurve.EaseInOut (0, 0, 1, 1);
		public bool useMultiMaterialFade = false;
		public List<MaterialColorChangeWithCurveEventMaterial> multiMaterialFade;
		private Color startColor;
		/// <summary>
		/// currentTime counts seconds since Play, and totalTime is the event duration in seconds.
		/// Their ratio is the progress fed to the curves.
		/// </summary>
		private float currentTime;
		private float normalizedTime;
		private float totalTime;
		/// <summary>
		/// Loop counters kept as fields and shared by every method; each loop resets its counter.
		/// </summary>
		private int x = 0;
		private int y = 0;

		//Called when a version or new object is loaded
		//Updates name strings
		public override void Reload ()
		{
				if (target && target.name != targetName) {
						targetName = target.name;
				}
				if (parentObj && parentObj.name != parentObjName) {
						parentObjName = parentObj.name;
				}
				for (x = 0; x < multipleTargetList.Count; x++) {
						if (multipleTargetList [x].target && multipleTargetList [x].target.name != multipleTargetList [x].targetName) {
								multipleTargetList [x].targetName = multipleTargetList [x].target.name;
						}
						if (multipleTargetList [x].parentObj && multipleTargetList [x].parentObj.name != multipleTargetList [x].parentObjName) {
								multipleTargetList [x].parentObjName = multipleTargetList [x].parentObj.name;
						}
				}
		}

		public override void Play ()
		{
				if (!muteEvent) {
						//Set up timers
						currentTime = 0;
						// Resetting the timer on every play makes a replay start its fade from the
						// beginning.
						totalTime = (float)duration.TotalSeconds;
						//Determine if using an argument for the object name
						switch (ArgsNames) {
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
						if (argument1 || argument2 || argument3 || argument4) {
								usingArg = true;
						}
						//Set the name of the object from your args if necessary
						if (usingArg) {
								if (argument1) {
										targetName = PosScript.GlobalContext.Get<string> ("EventArg1");
								}
								if (argument2) {
										targetName = PosScript.GlobalContext.Get<string> ("EventArg2");
								}
								if (argument3) {
										targetName = PosScript.GlobalContext.Get<string> ("EventArg3");
								}
								if (argument4) {
										targetName = PosScript.GlobalContext.Get<string> ("EventArg4");
								}
						}
						//Find the object(s).  First do it by name, then do it by parent/child relationship if assigned.
						if (useMultipleTargets) {
								for (x = 0; x < multipleTargetList.Count; x++) {
										Debug.Log ("Looping");
										if (!multipleTargetList [x].parentObj && GameObject.Find (multipleTargetList [x].parentObjName) != null) {
												multipleTargetList [x].parentObj = GameObject.Find (multipleTargetList [x].parentObjName);
										}
										// With a parent, the last descendant named targetName
										// wins. Without one, Find runs only when the entry has no
										// target yet.
										if (multipleTargetList [x].parentObj) {
												Transform[] children = multipleTargetList [x].parentObj.transform.GetComponentsInChildren<Transform> ();
												foreach (Transform child in children) {
														if (child.name == multipleTargetList [x].targetName) {
																multipleTargetList [x].target = child.gameObject;
														}
												}
										} else if (!multipleTargetList [x].target) {
												multipleTargetList [x].target = GameObject.Find (multipleTargetList [x].targetName);
										}
								}
						} else {
								if (!parentObj && GameObject.Find (parentObjName) != null) {
										parentObj = GameObject.Find (parentObjName);
								}
								if (parentObj) {
										Transform[] children = parentObj.transform.GetComponentsInChildren<Transform> ();
										foreach (Transform child in children) {
												if (child.name == targetName) {
														target = child.gameObject;
												}
										}
								} else if (!target || usingArg) {
										target = GameObject.Find (targetName);
								}
						}
						if (useMultiMaterialFade) {
								if (useMultipleTargets) {
										totalObjs = multipleTargetList.Count;
								} else {
										totalObjs = 1;
								}
								// The list is rebuilt from empty on every play, so its count
								// always matches totalObjs.
								materialList.Clear ();
								for (y = 0; y < totalObjs; y++) {
										Debug.Log ("Adding new List to entry");
										materialList.Add (new MaterialColorChangeWithCurveMaterialList ());
										if (useMultipleTargets) {
												// Renderer.materials returns copies, so colors set
												// on these arrays only show after the arrays are
												// assigned back.
												materialList [y].mats = multipleTargetList [y].target.GetComponent<Renderer> ().materials;
										} else {
												materialList [y].mats = target.GetComponent<Renderer> ().materials;
										}
								}
								for (y = 0; y < totalObjs; y++) {
										for (x = 0; x < multiMaterialFade.Count; x++) {
												GameObject tmpObj;
												if (useMultipleTargets) {
														// The object is picked by the entry's
														// multipleTargetListIndex, not by the outer loop
														// index y.
														tmpObj = multipleTargetList [multiMaterialFade [x].multipleTargetListIndex].target;
												} else {
														tmpObj = target;
												}
												if (multiMaterialFade [x].useMaterialChange) {
														if (multiMaterialFade [x].useGlobalEndColor) {
																multiMaterialFade [x].newColor = endColor;
														} else {
																multiMaterialFade [x].newColor = multiMaterialFade [x].endColor;
														}
														if (multiMaterialFade [x].useGlobalBlendCurve) {
																// Both curve cases record the slot's current color
																// as the start of the fade; UpdateState blends from
																// it.
																multiMaterialFade [x].startColor = tmpObj.GetComponent<Renderer> ().materials [multiMaterialFade [x].materialIndex].color;
														} else if (multiMaterialFade [x].useBlendCurve) {
																multiMaterialFade [x].startColor = tmpObj.GetComponent<Renderer> ().materials [multiMaterialFade [x].materialIndex].color;
														} else {
																// An entry with neither curve flag gets its end
																// color straight away in the copied array.
																materialList [multiMaterialFade [x].multipleTargetListIndex].mats [multiMaterialFade [x].materialIndex].color = multiMaterialFade [x].newColor;
														}
												}
										}
								}
								for (y = 0; y < totalObjs; y++) {
										Debug.Log("Entered Loop.  MaterialList[y] is : " + materialList[y].mats);
										if (useMultipleTargets) {
												// Writes each copied array back to its renderer,
												// making the immediate color changes visible.
												multipleTargetList [y].target.GetComponent<Renderer> ().materials = materialList [y].mats;
										} else {
												target.GetComponent<Renderer> ().materials = materialList [y].mats;
										}
								}
						} else if (useBlendCurve) {
								// Single-target curve fade: remember the starting color for
								// UpdateState and Stop to blend from.
								startColor = target.GetComponent<Renderer> ().material.color;
						} else {
								//Set to the end color
								target.GetComponent<Renderer> ().material.color = endColor;
						}
				}
				base.Play ();
		}

		public override void UpdateState ()
		{
				// Progress only advances once the event's own time value is past zero.
				if (!muteEvent && time.TotalMilliseconds > 0) {
						//Update timer
						currentTime += Time.deltaTime;
						// Example: with a duration of 2 seconds, 0.5 seconds after Play the
						// progress is 0.25.
						normalizedTime = currentTime / totalTime;
						if (useMultiMaterialFade) {
								// The arrays are re-read on every update, so each step edits the
								// renderer's current materials.
								for (y = 0; y < totalObjs; y++) {
										if(useMultipleTargets){
												materialList [y].mats = multipleTargetList [y].target.GetComponent<Renderer> ().materials;
										} else{
												materialList [y].mats = target.GetComponent<Renderer> ().materials;
										}		
								}
								for (x = 0; x < multiMaterialFade.Count; x++) {
										if (multiMaterialFade [x].useMaterialChange) {
												// useGlobalBlendCurve takes precedence and shapes
												// this entry with the event-wide curve; otherwise
												// the entry's own curve is used.
												if (multiMaterialFade [x].useGlobalBlendCurve) {
														materialList [multiMaterialFade [x].multipleTargetListIndex].mats [multiMaterialFade [x].materialIndex].color = SetColor (multiMaterialFade [x].startColor, multiMaterialFade [x].newColor, blendCurve, normalizedTime);
												} else if (multiMaterialFade [x].useBlendCurve) {
														materialList [multiMaterialFade [x].multipleTargetListIndex].mats [multiMaterialFade [x].materialIndex].color = SetColor (multiMaterialFade [x].startColor, multiMaterialFade [x].newColor, multiMaterialFade [x].blendCurve, normalizedTime);
												}
										}
								}
								for (y = 0; y < totalObjs; y++) {
										if (useMultipleTargets) {
												multipleTargetList [y].target.GetComponent<Renderer> ().materials = materialList [y].mats;
										} else {
												target.GetComponent<Renderer> ().materials = materialList [y].mats;
										}
								}
						} else if (useBlendCurve) {
								Color result = SetColor (startColor, endColor, blendCurve, normalizedTime);
								target.GetComponent<Renderer> ().material.color = result;
						}
				}
		}

		public override void Stop ()
		{
				// Only curve fades need finishing: the multi-material path, or a single curve fade
				// whose target was found.
				if (!muteEvent && (useMultiMaterialFade || (useBlendCurve && target))) {
						// Progress is forced to 1, so each color lands on its curve's end value.
						// With the default curves, that is exactly the end color.
						normalizedTime = 1f;
						if (useMultiMaterialFade) {
								for (y = 0; y < totalObjs; y++) {
										if (useMultipleTargets) {
												materialList [y].mats = multipleTargetList [y].target.GetComponent<Renderer> ().materials;
										} else {
												materialList [y].mats = target.GetComponent<Renderer> ().materials;
										}
								}
								for (x = 0; x < multiMaterialFade.Count; x++) {
										if (multiMaterialFade [x].useMaterialChange) {
												if (multiMaterialFade [x].useGlobalBlendCurve) {
														materialList [multiMaterialFade [x].multipleTargetListIndex].mats [multiMaterialFade [x].materialIndex].color = SetColor (multiMaterialFade [x].startColor, multiMaterialFade [x].newColor, blendCurve, normalizedTime);
												} else if (multiMaterialFade [x].useBlendCurve) {
														materialList [multiMaterialFade [x].multipleTargetListIndex].mats [multiMaterialFade [x].materialIndex].color = SetColor (multiMaterialFade [x].startColor, multiMaterialFade [x].newColor, multiMaterialFade [x].blendCurve, normalizedTime);
												}
										}
								}
								for (y = 0; y < totalObjs; y++) {
										if(useMultipleTargets){
												multipleTargetList [y].target.GetComponent<Renderer> ().materials = materialList [y].mats;
										} else{
												target.GetComponent<Renderer> ().materials = materialList [y].mats;
										}
								}
						} else if (useBlendCurve) {
								Color result = SetColor (startColor, endColor, blendCurve, normalizedTime);
								target.GetComponent<Renderer> ().material.color = result;
						}
				}				
				base.Stop ();
		}

		/// <summary>
		/// Blends each channel as start plus the gap times the curve's value. Example: start red
		/// 0.2, end red 1.0, and an ease-in-out curve at 0.5 giving 0.5 yields 0.2 + 0.8 × 0.5 =
		/// 0.6.
		/// </summary>
		private Color SetColor (Color startColor, Color endColor, AnimationCurve blendCurve, float normalizedTime)
		{
				Color newColor;
				newColor.r = startColor.r + (((endColor.r - startColor.r) * blendCurve.Evaluate (normalizedTime)));
				newColor.g = startColor.g + (((endColor.g - startColor.g) * blendCurve.Evaluate (normalizedTime)));
				newColor.b = startColor.b + (((endColor.b - startColor.b) * blendCurve.Evaluate (normalizedTime)));
				newColor.a = startColor.a + (((endColor.a - startColor.a) * blendCurve.Evaluate (normalizedTime)));
				return newColor;
		}
}

/// <summary>
/// Groups mesh objects under one parent, each entry with its own mute flag and wanted
/// renderer-enabled state; the group can be muted as a whole.
/// </summary>
[System.Serializable]
public class MeshRendererEventParent
{
		public bool mute;
		public GameObject parentObj;
		public string parentObjName;
		public MeshRendererEventMeshes[] meshRenderers;
}

[System.Serializable]
public class MeshRendererEventMeshes
{
		public bool mute;
		public GameObject obj;
		public string objName;
		public bool enableMeshRenderer;
}

/// <summary>
/// Three independent curves, one per axis, each defaulting to ease-in-out from 0 to 1.
/// </summary>
[System.Serializable]
public class MoveCameraGateEventGateAnimationCurves
{
		public AnimationCurve XCurve = AnimationCurve.EaseInOut (0, 0, 1, 1);
		public AnimationCurve YCurve = AnimationCurve.EaseInOut (0, 0, 1, 1);
		public AnimationCurve ZCurve = AnimationCurve.EaseInOut (0, 0, 1, 1);
}
