/*
 * Holds, as one serializable record with no methods, the animation settings and runtime state that
 * AnimEvent keeps in its own fields. Object and clip names can come from EventArg keys chosen
 * through AnimMultiEvent's argument enum. The runtime flags, resolved names and loaded instances
 * are public but hidden from the Inspector.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity save instances of this plain class as fields of components.
/// </summary>
[Serializable]
public class AnimMultiEventAnimation{
	public bool ignoreClamping;
	public GameObject obj;
	public string objName;
	/// <summary>
	/// HideInInspector only hides these fields; Unity still serializes them because they are
	/// public.
	/// </summary>
	[HideInInspector]
	public bool usingObjectArg;
	/// <summary>
	/// Chooses which EventArg key names the target object, using the enum defined by
	/// AnimMultiEvent.
	/// </summary>
	public AnimMultiEvent.argsEnum objectArgument;
	[HideInInspector]
	public bool objectArgument1;
	[HideInInspector]
	public bool objectArgument2;
	[HideInInspector]
	public bool objectArgument3;
	[HideInInspector]
	public bool objectArgument4;
	[HideInInspector]
	public bool objectArgument5;
	[HideInInspector]
	public bool objectArgument6;
	[HideInInspector]
	public bool objectArgument7;
	[HideInInspector]
	public bool objectArgument8;
	[HideInInspector]
	public bool objectArgument9;
	[HideInInspector]
	public bool objectArgument10;
	[HideInInspector]
	public bool objectArgument11;
	[HideInInspector]
	public bool objectArgument12;
	[HideInInspector]
	public bool objectArgument13;
	[HideInInspector]
	public bool objectArgument14;
	[HideInInspector]
	public bool objectArgument15;
	
	public AnimationClip animationClip;
	public string clipString;
	public string clipPath;
	[HideInInspector]
	public string clipPathFull;
	[HideInInspector]
	public string clipCurrent;
	[HideInInspector]
	public string animationClipName;
	[HideInInspector]
	public bool usingClipArg;
	public AnimMultiEvent.argsEnum clipArgument;
	[HideInInspector]
	public bool clipArgument1;
	[HideInInspector]
	public bool clipArgument2;
	[HideInInspector]
	public bool clipArgument3;
	[HideInInspector]
	public bool clipArgument4;
	[HideInInspector]
	public bool clipArgument5;
	[HideInInspector]
	public bool clipArgument6;
	[HideInInspector]
	public bool clipArgument7;
	[HideInInspector]
	public bool clipArgument8;
	[HideInInspector]
	public bool clipArgument9;
	[HideInInspector]
	public bool clipArgument10;
	[HideInInspector]
	public bool clipArgument11;
	[HideInInspector]
	public bool clipArgument12;
	[HideInInspector]
	public bool clipArgument13;
	[HideInInspector]
	public bool clipArgument14;
	[HideInInspector]
	public bool clipArgument15;
	
	public int startFrame;
	public AnimationClip idleAnimation;
	public string idleAnimationName;
	public string idleAnimationPath;
	[HideInInspector]
	public string idleAnimationCurrent;
	public bool idleReturnToMotionGroup;
	public WrapMode animationWrapMode;
	public int animationLayer;
	public bool ignoreDefault;
	[HideInInspector]
	public float animStartTime;
	[HideInInspector]
	public float animEndTime;
	public int animStartFrame;
	public int animEndFrame;
	public float animationTime;
	
	
	public float animationWeight = 1;
	public float animationSpeed = 1.0f;
	public float crossfadeTime = 0.3f;
	public float endCrossfadeTime = 0.3f;
	
	/// <summary>
	/// There are eight additive flags as in AnimEvent, but this class has no weight curve fields.
	/// </summary>
	public bool additiveAnimation1;
	public bool additiveAnimation2;
	public bool additiveAnimation3;
	public bool additiveAnimation4;
	public bool additiveAnimation5;
	public bool additiveAnimation6;
	public bool additiveAnimation7;
	public bool additiveAnimation8;
	
	public bool holdAnimation;
	
	
	[HideInInspector]
	public GameObject cam;
	[HideInInspector]
	public AnimationState anim;
	[HideInInspector]
	public GameObject animInstance;
	[HideInInspector]
	public GameObject idleInstance;
	[HideInInspector]
	public bool missingWarned;
}
