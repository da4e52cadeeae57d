/*
 * Plays one animation clip on a scene object as a timed event. Play finds the target object, loads
 * or looks up the clip, and sets up its AnimationState. A non-additive clip is crossfaded in,
 * while an additive one is blended on a higher layer. UpdateState advances a local timer and, when
 * a weight curve is used, drives the clip's weight from it. Stop can return Player or NPC objects
 * to an idle clip, and Reload and Start copy clip names and paths into string fields. Play must
 * run before UpdateState, because it sets anim, currentObj and totalTime.
 */
using System;
using UnityEngine;
using static PosScript;

/// <summary>
/// With this attribute Unity also calls Start in the editor, so clip names and paths are filled in
/// while editing.
/// </summary>
[ExecuteInEditMode]
public class AnimEvent : GameEvent
{
	/// <summary>
	/// When true, Start, Play, UpdateState and Stop skip their animation work, though Play and Stop
	/// still call their base versions.
	/// </summary>
	public bool muteEvent;
	/// <summary>
	/// Keeps a Default wrap mode from being turned into ClampForever in Play.
	/// </summary>
	public bool ignoreClamping;
	
	/// <summary>
	/// Assigned target, used directly unless an object argument is chosen or it is unset.
	/// </summary>
	public GameObject obj;
	/// <summary>
	/// Name passed to GameObject.Find when obj is unset or an object argument supplies it.
	/// </summary>
	public string objName;
	/// <summary>
	/// Set when any objectArgument flag is on; objName is then read from GlobalContext.
	/// </summary>
	bool usingObjectArg;
	/// <summary>
	/// The object actually animated; Play resolves it and keeps it for UpdateState and Stop.
	/// </summary>
	public GameObject currentObj;
	
	/// <summary>
	/// Picks which EventArg key names the target: Argument1 reads EventArg1, through Argument15
	/// reading EventArg15.
	/// </summary>
	public enum ObjArgsEnum { None, Argument1, Argument2, Argument3, Argument4, Argument5, Argument6, Argument7, Argument8,
							Argument9, Argument10, Argument11, Argument12, Argument13, Argument14, Argument15}
	public ObjArgsEnum objectArgument;
	/// <summary>
	/// Stop passes these names, through ToString, straight to GlobalContext as keys for the idle
	/// clip name.
	/// </summary>
	public enum argsEnum { None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8, EventArg9,
							EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15}
	/// <summary>
	/// Play sets the flag that matches objectArgument, and nothing in this class clears these flags
	/// afterwards.
	/// </summary>
	bool objectArgument1, objectArgument2, objectArgument3, objectArgument4, objectArgument5, objectArgument6, objectArgument7, objectArgument8;
	bool objectArgument9, objectArgument10, objectArgument11, objectArgument12, objectArgument13, objectArgument14, objectArgument15;
	
	public AnimationClip animationClip;
    /// <summary>
    /// Clip name used for lookups on the target's Animation; Start and Reload copy it from
    /// animationClip.
    /// </summary>
    public string clipString;
    /// <summary>
    /// Resources path under Animations used to load a missing clip; when empty, the lookup falls
    /// back to Generic@ plus the clip name.
    /// </summary>
    public string clipPath;
    string clipPathFull;
    /// <summary>
    /// Last clip name whose path Reload resolved; the path lookup runs again only when this
    /// changes.
    /// </summary>
    string clipCurrent;
    /// <summary>
    /// Clip name read from GlobalContext when a clip argument is chosen.
    /// </summary>
    string animationClipName;
	bool usingClipArg;
	public enum ClipArgsEnum { None, Argument1, Argument2, Argument3, Argument4, Argument5, Argument6, Argument7, Argument8, Argument9,
   							Argument10, Argument11, Argument12, Argument13, Argument14, Argument15}
	public ClipArgsEnum clipArgument;
	bool clipArgument1, clipArgument2, clipArgument3, clipArgument4, clipArgument5, clipArgument6, clipArgument7, clipArgument8, clipArgument9;
	bool clipArgument10, clipArgument11, clipArgument12, clipArgument13, clipArgument14, clipArgument15;
	
	public int startFrame;
	public AnimationClip idleAnimation;
    public string idleAnimationName;
    public string idleAnimationPath;
    /// <summary>
    /// When not None, Stop reads the idle clip name from the GlobalContext key of the same name,
    /// for example EventArg3.
    /// </summary>
    public argsEnum idleClipArgument;
	string idleAnimationCurrent;
    /// <summary>
    /// When set, Stop crossfades to the character's currentLocomotionGroup over a fixed 0.5 s after
    /// the idle crossfade.
    /// </summary>
    public bool idleReturnToMotionGroup;
	/// <summary>
	/// Applied to the state in Play; Loop also keeps Reload from changing duration.
	/// </summary>
	public WrapMode animationWrapMode;
	public int animationLayer;
	public bool useAnimationWeightCurve;
    /// <summary>
    /// Like ignoreClamping, this leaves a Default wrap mode unchanged in Play.
    /// </summary>
    public bool ignoreDefault;
    /// <summary>
    /// Start offset in seconds, taken from animStartFrame at 30 frames per second, so frame 45
    /// gives 1.5 s.
    /// </summary>
    float animStartTime;
    /// <summary>
    /// Start sets this from animEndFrame at 30 fps, and Reload fills it with the clip length while
    /// it is zero.
    /// </summary>
    float animEndTime;
    public int animStartFrame;
    public int animEndFrame;
    /// <summary>
    /// Reload keeps this equal to the assigned clip's length.
    /// </summary>
    public float animationTime;
    
    
	/// <summary>
	/// Target weight for additive blending when no weight curve is used.
	/// </summary>
	public float animationWeight = 1;
    /// <summary>
    /// Weight as a function of the event's normalized time from 0 to 1; the default line holds
    /// weight 1 throughout.
    /// </summary>
    public AnimationCurve animationWeightCurve = AnimationCurve.Linear(0,1,1,1);
    /// <summary>
    /// Playback rate set on the state, where a negative value plays backward; Reload uses its
    /// absolute value to size duration.
    /// </summary>
    public float animationSpeed = 1.0f;
	/// <summary>
	/// Fade-in time in seconds; UpdateState also waits this long before applying the weight curve.
	/// </summary>
	public float crossfadeTime = 0.3f;
	/// <summary>
	/// Fade time of the crossfade back to idle in Stop.
	/// </summary>
	public float endCrossfadeTime = 0.3f;
	
	/// <summary>
	/// Each flag makes Play blend the clip additively on its own layer, with flags 1 to 8 giving
	/// layers 10 to 17; when several are set, the lowest number wins.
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
	
	
	/// <summary>
	/// Set by StopEarly after its Stop call; once true, later Stop calls only run base.Stop, and
	/// nothing here clears it.
	/// </summary>
	bool skipping;
	GameObject cam;
    /// <summary>
    /// State of the playing clip on currentObj, which UpdateState and Stop act on.
    /// </summary>
    AnimationState anim;
    GameObject animInstance;
    GameObject idleInstance;
    /// <summary>
    /// Limits the missing-clip log in Reload to once per instance.
    /// </summary>
    bool missingWarned;
    /// <summary>
    /// True from Play until Stop runs its unmuted branch.
    /// </summary>
    public bool animEventPlaying = false;
	/// <summary>
	/// Seconds since Play, summed from Time.deltaTime in UpdateState.
	/// </summary>
	float currentTime;
	/// <summary>
	/// currentTime divided by totalTime, used as the input to the weight curve.
	/// </summary>
	float normalizedTime;
	float totalTime;
   	/// <summary>
   	/// Keeps name and path fields in step with the assigned clips, and sets the base duration from
   	/// clip length and speed unless the clip loops.
   	/// </summary>
   	public override void Reload()
	{
        if ((animationClip != null))
        {
            // A speed of zero returns from Reload at once, which also skips all the name and path
            // updates below.
            float animSpeed = animationSpeed;
            float clipLength = animationClip.length;
            //If we are trying to play in reverse the actual animation time is different
            if (animSpeed == 0)
                return;
            if (animSpeed < 0)
                animSpeed *= -1;			
            // Example: a 3 s clip at speed -1.5 gives 3 / 1.5 = 2 s of playback.
            clipLength = animationClip.length / animSpeed;
            
            if (animationWrapMode != WrapMode.Loop)
            {
                // duration is assigned only when it differs from the computed length.
                if (TimeSpan.Parse(TimeSpan.FromSeconds(clipLength).ToString()) != duration)
                    duration = TimeSpan.Parse(TimeSpan.FromSeconds(clipLength).ToString());
            }
        }
 
        // The check compares clipString with string.Empty, so a null clipString does not log.
        if (!missingWarned && (animationClip == null && clipString == string.Empty))
        {
            missingWarned = true;
            Debug.Log("There's no animation clip assigned to this event - " + gameObject.name + " in this sequence - " + transform.parent.gameObject.name);
        }
		
		// Keeps objName matching obj, so that a lookup by name in Play finds the same object.
		if (obj && obj.name != null && obj.name != objName) //update if name change
			objName = obj.name;	
        if (animationClip)
        {
            clipString = animationClip.name;

            if (clipCurrent != clipString)
            {
                clipCurrent = clipString;
                clipPath = getAnimationPath(animationClip, clipPath);
            }
        }
        if (idleAnimation)
        {
            idleAnimationName = idleAnimation.name;

            if (idleAnimationCurrent != idleAnimationName)
            {
                idleAnimationCurrent = idleAnimationName;
                idleAnimationPath = getAnimationPath(idleAnimation, idleAnimationPath);
            }
        }
		
		if (animationClip != null && animationTime != animationClip.length)
			animationTime = animationClip.length;
		
        if (animationClip != null && animEndTime == 0)
            animEndTime = animationClip.length;
	}

	// Use this for initialization
	public void Start ()
    {
        if (!muteEvent)
        {
            // Clearing animEndTime lets Reload refill it with the clip length when animEndFrame is
            // 0.
            animEndTime = 0;
            // Frames convert at a fixed 30 per second, and frame 0 leaves the stored time as it
            // was.
            if (animStartFrame != 0)
                animStartTime = animStartFrame / 30f;
            if (animEndFrame != 0)
                animEndTime = animEndFrame / 30f;
            
            if (animationClip)
            {
                clipString = animationClip.name;
                clipPath = getAnimationPath(animationClip, clipPath);
            }
        }
	}
	
	/// <summary>
	/// Turns on one additive flag by number from 1 to 8; earlier flags stay on, so the lowest set
	/// number still picks the layer. The value 0 and out-of-range values only log.
	/// </summary>
	public void SetAdditive(int additive)
	{
		switch (additive)
		{
			case 0:
				Debug.Log("no additive added");
				break;
			case 1:
				additiveAnimation1 = true;
				break;
			case 2:
				additiveAnimation2 = true;
				break;
			case 3:
				additiveAnimation3 = true;
				break;
			case 4:
				additiveAnimation4 = true;
				break;
			case 5:
				additiveAnimation5 = true;
				break;
			case 6:
				additiveAnimation6 = true;
				break;
			case 7:
				additiveAnimation7 = true;
				break;
			case 8:
				additiveAnimation8 = true;
				break;
			default:
				Debug.LogWarning("recieved unexpected value");
				break;
		}
	}

    /// <summary>
    /// Resolves the target and clip, then starts the clip; every path, muted or paused, ends in
    /// base.Play.
    /// </summary>
    public override void Play()
    { 
        // A paused sequence resuming plays its events again: the clip and its curve go on.
        if (isPaused)
        {
            base.Play();
            return;
        }
        // A currentObj with the same name as obj is dropped, so the lookup below assigns it again.
        if (currentObj && obj && currentObj.name.Equals(obj.name))
            currentObj = null;
        

        if (!muteEvent)
        {
            animEventPlaying = true;
			currentTime = 0;
			// The whole duration in seconds; 1 min 2.5 s gives 62.5.
			totalTime = (float)duration.TotalSeconds;
            // Only the chosen argument's flag is set; None sets usingObjectArg to false, but flags
            // left from earlier plays can turn it back on in the check below.
            switch (objectArgument)
            {
                case ObjArgsEnum.None:
                    usingObjectArg = false;
                    break;
                case ObjArgsEnum.Argument1:
                    objectArgument1 = true;
                    break;
                case ObjArgsEnum.Argument2:
                    objectArgument2 = true;
                    break;
                case ObjArgsEnum.Argument3:
                    objectArgument3 = true;
                    break;
                case ObjArgsEnum.Argument4:
                    objectArgument4 = true;
                    break;
                case ObjArgsEnum.Argument5:
                    objectArgument5 = true;
                    break;
                case ObjArgsEnum.Argument6:
                    objectArgument6 = true;
                    break;
                case ObjArgsEnum.Argument7:
                    objectArgument7 = true;
                    break;
                case ObjArgsEnum.Argument8:
                    objectArgument8 = true;
                    break;
				case ObjArgsEnum.Argument9:
					objectArgument9 = true;
					break;
				case ObjArgsEnum.Argument10:
					objectArgument10 = true;
					break;
				case ObjArgsEnum.Argument11:
					objectArgument11 = true;
					break;
				case ObjArgsEnum.Argument12:
					objectArgument12 = true;
					break;
				case ObjArgsEnum.Argument13:
					objectArgument13 = true;
					break;
				case ObjArgsEnum.Argument14:
					objectArgument14 = true;
					break;
				case ObjArgsEnum.Argument15:
					objectArgument15 = true;
					break;
            }
            if (objectArgument1 || objectArgument2 || objectArgument3 || objectArgument4 || objectArgument5 || objectArgument6 || objectArgument7 || objectArgument8||
			objectArgument9||objectArgument10||objectArgument11||objectArgument12||objectArgument13||objectArgument14||objectArgument15)
                usingObjectArg = true;
            // If several flags are set, the highest-numbered key wins, because each later read
            // overwrites objName.
            if (usingObjectArg)
            {
                if (objectArgument1)
                    objName = GlobalContext.Get<string>("EventArg1");
                if (objectArgument2)
                    objName = GlobalContext.Get<string>("EventArg2");
                if (objectArgument3)
                    objName = GlobalContext.Get<string>("EventArg3");
                if (objectArgument4)
                    objName = GlobalContext.Get<string>("EventArg4");
                if (objectArgument5)
                    objName = GlobalContext.Get<string>("EventArg5");
                if (objectArgument6)
                    objName = GlobalContext.Get<string>("EventArg6");
                if (objectArgument7)
                    objName = GlobalContext.Get<string>("EventArg7");
                if (objectArgument8)
                    objName = GlobalContext.Get<string>("EventArg8");
				if (objectArgument9)
                    objName = GlobalContext.Get<string>("EventArg9");
				if (objectArgument10)
                    objName = GlobalContext.Get<string>("EventArg10");
				if (objectArgument11)
                    objName = GlobalContext.Get<string>("EventArg11");
				if (objectArgument12)
                    objName = GlobalContext.Get<string>("EventArg12");
				if (objectArgument13)
                    objName = GlobalContext.Get<string>("EventArg13");
				if (objectArgument14)
                    objName = GlobalContext.Get<string>("EventArg14");
				if (objectArgument15)
                    objName = GlobalContext.Get<string>("EventArg15");
            }

            if (!currentObj)
            {
                // A trailing WithLocomotion is removed before the search, so CrateWithLocomotion
                // looks up Crate; if that finds nothing, the full name is tried.
                if (!obj || usingObjectArg)
                {
					if (objName != null && objName.EndsWith("WithLocomotion"))
					{
						obj = GameObject.Find(objName.Replace("WithLocomotion",string.Empty));
					}
					else{
						obj = GameObject.Find(objName);
					}
					
					if (!obj)
					{
						obj = GameObject.Find(objName);
					}
                }
                // currentObj may still be null here when no object was found, so later steps check
                // it before use.
                currentObj = obj;
            }
            
            // When the target's Animation lacks the named clip, the clip is loaded from Resources
            // and added, then read back; if it is still missing, a warning asks for it on the
            // object's preloader.
            if (clipString != string.Empty)
            {
                if (currentObj && currentObj.GetComponent<Animation>().GetClip(clipString) == null)
                {
                    if (currentObj && animationClip != null)
                    {
                        clipPath = getAnimationPath(animationClip, clipPath);
                        loadDynamicAnimation(clipPath, clipString);              
                    }

                    if (currentObj && currentObj.GetComponent<Animation>().GetClip(clipString) != null)
                    {
                        animationClip = currentObj.GetComponent<Animation>().GetClip(clipString);
                    }
                    else if (currentObj && currentObj.GetComponent<Animation>().GetClip(clipString) == null)
                    {
                        Debug.LogWarning("Assign clip " + clipString + " to " + objName + "'s preloader");
                    }

                }
            }
			// The clip argument follows the same scheme as the object argument, and again the
			// highest-numbered set flag wins.
			switch (clipArgument)
			{
				case ClipArgsEnum.None:
					usingClipArg = false;
					break;
				case ClipArgsEnum.Argument1:
					clipArgument1 = true;
					break;
				case ClipArgsEnum.Argument2:
					clipArgument2 = true;
					break;
				case ClipArgsEnum.Argument3:
					clipArgument3 = true;
					break;
				case ClipArgsEnum.Argument4:
					clipArgument4 = true;
					break;
				case ClipArgsEnum.Argument5:
					clipArgument5 = true;
					break;
				case ClipArgsEnum.Argument6:
					clipArgument6 = true;
					break;
				case ClipArgsEnum.Argument7:
					clipArgument7 = true;
					break;
				case ClipArgsEnum.Argument8:
					clipArgument8 = true;
					break;
				case ClipArgsEnum.Argument9:
					clipArgument9 = true;
					break;
				case ClipArgsEnum.Argument10:
					clipArgument10 = true;
					break;
				case ClipArgsEnum.Argument11:
					clipArgument11 = true;
					break;
				case ClipArgsEnum.Argument12:
					clipArgument12 = true;
					break;
				case ClipArgsEnum.Argument13:
					clipArgument13 = true;
					break;
				case ClipArgsEnum.Argument14:
					clipArgument14 = true;
					break;
				case ClipArgsEnum.Argument15:
					clipArgument15 = true;
					break;
				default:
					break;
				
			}
			if (clipArgument1 || clipArgument2 || clipArgument3 || clipArgument4 || clipArgument5 || clipArgument6 || clipArgument7 || clipArgument8||
				clipArgument9||clipArgument10||clipArgument11||clipArgument12||clipArgument13||clipArgument14||clipArgument15)
				usingClipArg = true;
			if (usingClipArg)
			{
				if (clipArgument1)
					animationClipName = GlobalContext.Get<string>("EventArg1");
				if (clipArgument2)
					animationClipName = GlobalContext.Get<string>("EventArg2");
				if (clipArgument3)
					animationClipName = GlobalContext.Get<string>("EventArg3");
				if (clipArgument4)
					animationClipName = GlobalContext.Get<string>("EventArg4");
				if (clipArgument5)
					animationClipName = GlobalContext.Get<string>("EventArg5");
				if (clipArgument6)
					animationClipName = GlobalContext.Get<string>("EventArg6");
				if (clipArgument7)
					animationClipName = GlobalContext.Get<string>("EventArg7");
				if (clipArgument8)
					animationClipName = GlobalContext.Get<string>("EventArg8");
				if (clipArgument9)
					animationClipName = GlobalContext.Get<string>("EventArg9");
				if (clipArgument10)
					animationClipName = GlobalContext.Get<string>("EventArg10");
				if (clipArgument11)
					animationClipName = GlobalContext.Get<string>("EventArg11");
				if (clipArgument12)
					animationClipName = GlobalContext.Get<string>("EventArg12");
				if (clipArgument13)
					animationClipName = GlobalContext.Get<string>("EventArg13");
				if (clipArgument14)
					animationClipName = GlobalContext.Get<string>("EventArg14");
				if (clipArgument15)
					animationClipName = GlobalContext.Get<string>("EventArg15");
				
				// Replaces the assigned clip with the one named by the argument; an unknown name
				// makes animationClip null, and then nothing plays.
				if (currentObj)
					animationClip = currentObj.GetComponent<Animation>().GetClip(animationClipName);
			}
			
            if (currentObj && animationClip != null)
            {
				// Indexing the Animation by clip name yields a state only when that clip has been
				// added to it.
				anim = currentObj.GetComponent<Animation>()[animationClip.name];
				if(!anim)
				{
					Debug.LogWarning("This object " + currentObj.name + " is missing this animation " + animationClip.name + " for this event " + gameObject.name);
				}
				else{
					anim.wrapMode = animationWrapMode;
					
					// For a non-additive clip, Default becomes ClampForever so the last frame
					// holds; ignoreDefault or ignoreClamping keeps Default.
					if (!ignoreDefault&& !additiveAnimation1 && !additiveAnimation2 &&!additiveAnimation3 &&!additiveAnimation4 &&!additiveAnimation5 &&!additiveAnimation6 &&!additiveAnimation7 && !additiveAnimation8&& animationWrapMode == WrapMode.Default &&!ignoreClamping)
					{
						anim.wrapMode = WrapMode.ClampForever;
					}
					
					
					anim.speed = animationSpeed;
					
					// The start offset is applied only when it is non-zero.
					if (animStartTime!= 0)
						anim.time = animStartTime;
					
					// Non-additive clips crossfade in over crossfadeTime.
					if (currentObj.GetComponent<Animation>()[animationClip.name] != null & !additiveAnimation1 &&!additiveAnimation2 &&!additiveAnimation3 &&!additiveAnimation4 &&!additiveAnimation5 &&!additiveAnimation6 &&!additiveAnimation7 && !additiveAnimation8)
					{
						currentObj.GetComponent<Animation>().CrossFade(animationClip.name, crossfadeTime);
					}
					
					// Additive clips skip the crossfade and blend toward a target weight on their
					// layer instead.
					if (additiveAnimation1|| additiveAnimation2 ||additiveAnimation3 ||additiveAnimation4 ||additiveAnimation5 ||additiveAnimation6 ||additiveAnimation7 || additiveAnimation8)
					{
						if (additiveAnimation1)
							anim.layer = 10;
						else if (additiveAnimation2)
							anim.layer = 11;
						else if (additiveAnimation3)
							anim.layer = 12;
						else if (additiveAnimation4)
							anim.layer =13;
						else if (additiveAnimation5)
							anim.layer = 14;
						else if (additiveAnimation6)
							anim.layer = 15;
						else if (additiveAnimation7)
							anim.layer = 16;
						else if (additiveAnimation8)
							anim.layer = 17;	
						
						anim.blendMode = AnimationBlendMode.Additive;
						if (useAnimationWeightCurve)
						{
							// The starting weight samples the curve at crossfadeTime over the
							// whole duration: a 0.3 s fade in a 6 s event reads it at 0.05.
							currentObj.GetComponent<Animation>().Blend(anim.name, animationWeightCurve.Evaluate(crossfadeTime/totalTime), crossfadeTime);
						}
						else
							currentObj.GetComponent<Animation>().Blend(anim.name, animationWeight, crossfadeTime);
					}
				}			
            }
        }
		
        base.Play();
    }

    /// <summary>
    /// Advances the event's own timer and, once the fade-in is over, sets the clip weight from the
    /// curve; 1.5 s into a 6 s event, the curve is read at 0.25.
    /// </summary>
    public override void UpdateState()
    {
        if (!muteEvent)
        {
			currentTime +=Time.deltaTime;
			normalizedTime = currentTime/totalTime;
			
            // The curve is applied only while obj and anim exist and the base time is above zero;
            // before crossfadeTime has passed, the fade started in Play sets the weight.
            if (useAnimationWeightCurve && obj && anim && time.TotalMilliseconds > 0)
            {
                if (useAnimationWeightCurve && currentTime >= crossfadeTime)
                    currentObj.GetComponent<Animation>()[anim.name].weight = animationWeightCurve.Evaluate(normalizedTime);
            }
        }
    }
	/// <summary>
	/// Runs Stop in full, then sets skipping so that later Stop calls do only base.Stop.
	/// </summary>
	public void StopEarly()
	{
		Stop();
		skipping = true;
	}
    /// <summary>
    /// Marks the event as not playing. For objects tagged Player or NPC, non-additive clips return
    /// to an idle, and additive clips are stopped and rewound.
    /// </summary>
    public override void Stop()
    {
        if (!muteEvent && !skipping)
        {
            animEventPlaying = false;

            // Leaves the clip on its last pose; the weight curve stops with the event.
            if (holdAnimation) //and don't return to idle
            {
                base.Stop();
                return;
            }
            if (currentObj)
            {
                if (currentObj.tag == "Player" || currentObj.tag == "NPC") //only apply for player or NPC
                {
                    if (!additiveAnimation1 && !additiveAnimation2 && !additiveAnimation3 && !additiveAnimation4 && !additiveAnimation5 && !additiveAnimation6 && !additiveAnimation7 && !additiveAnimation8)
                    {
                        // With no idle clip or idle argument, a character keeps its currentIdle or
                        // takes MotionGroup1; an object without CharacterProperties crossfades to
                        // a clip named Idle if it has one.
                        if (idleAnimation == null && idleClipArgument.ToString().Equals("None")) //if there's no idle assigned, use default idle
                        {

                            if (currentObj.GetComponent<CharacterProperties>() != null)
                            {
                                if (currentObj.GetComponent<CharacterProperties>().currentIdle == null && currentObj.GetComponent<Animation>().GetClip("MotionGroup1") != null)
                                    currentObj.GetComponent<CharacterProperties>().currentIdle = currentObj.GetComponent<Animation>().GetClip("MotionGroup1");
                            }
                            else if (currentObj.GetComponent<Animation>().GetClip("Idle") != null)
                                currentObj.GetComponent<Animation>().CrossFade("Idle", endCrossfadeTime);
                        }

                        else //if there is an idle assigned, use it
                        {
                            // An idle argument replaces the idle name with its GlobalContext
                            // value; otherwise the name Reload copied from idleAnimation is used.
                            if (!idleClipArgument.ToString().Equals("None"))
                            {
                                idleAnimationName = GlobalContext.Get<string>(idleClipArgument.ToString());

                            }
                            Debug.Log("Animation argument found, using" + idleAnimationName);
                            // A missing idle clip is loaded from Resources, by path when one is
                            // set or else by Generic@ plus the name, then added under the idle
                            // name and made the character's currentIdle.
                            if (currentObj.GetComponent<Animation>().GetClip(idleAnimationName) == null)
                            {
                                Debug.Log("Animation Entering Null loop " + idleAnimationName);
                                idleAnimationPath = getAnimationPath(idleAnimation, idleAnimationPath);
                                if (idleAnimationPath != string.Empty)
                                {
                                    idleInstance = Resources.Load("Animations/" + idleAnimationPath) as GameObject;
                                }
                                else
                                {
                                    idleInstance = Resources.Load("Animations/Generic@" + idleAnimationName) as GameObject;
                                }
                                Debug.Log("Animation Entering Null loop  2 " + idleAnimationName);
                                if (idleInstance != null)
                                {
                                    currentObj.GetComponent<Animation>().AddClip(idleInstance.GetComponent<Animation>().clip, idleAnimationName);
                                    if (currentObj && currentObj.GetComponent<CharacterProperties>() != null && idleInstance.GetComponent<Animation>().clip != null)
                                    {
                                        currentObj.GetComponent<CharacterProperties>().currentIdle = idleInstance.GetComponent<Animation>().clip;
                                    }
                                }
                                else
                                {
                                    Debug.LogWarning("This idle clip: " + idleAnimationName + " is either missing or split.");
                                }
                            }

                            else
                            {
                                if (currentObj.GetComponent<CharacterProperties>() != null)
                                {
                                    currentObj.GetComponent<CharacterProperties>().currentIdle = currentObj.GetComponent<Animation>().GetClip(idleAnimationName);
                                }
                                Debug.Log("Animation argument found character properties " + idleAnimationName);
                            }
                        }
                        // The crossfade goes to whatever currentIdle now holds, which the steps
                        // above may have set.
                        if (currentObj.GetComponent<CharacterProperties>() != null && currentObj.GetComponent<CharacterProperties>().currentIdle != null)
                        {
                            currentObj.GetComponent<Animation>().CrossFade(currentObj.GetComponent<CharacterProperties>().currentIdle.name, endCrossfadeTime);
                        }
                        else
                            Debug.Log("In sequence: " + transform.parent.name + " object " + objName + " isn't assigned any idle to go back to");

                        // This runs after the idle crossfade, so its crossfade to the locomotion
                        // group is the later call.
                        if (currentObj.GetComponent<CharacterProperties>() != null && currentObj.GetComponent<CharacterProperties>().currentLocomotionGroup != null && idleReturnToMotionGroup)  //return to locomotion group
                        {
                            currentObj.GetComponent<Animation>().CrossFade(currentObj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
                        }
                    }
                    else if (anim)
                    {
                        // Only additive clips reach this branch, and they are halted and rewound
                        // to 0.
                        currentObj.GetComponent<Animation>().Stop(anim.name);
                        anim.time = 0;
                    }
                }
            }
        }

        base.Stop();
    }

    /// <summary>
    /// Returns tempPath as passed, without reading the clip, so callers get back the path they
    /// already stored.
    /// </summary>
    private string getAnimationPath(AnimationClip tempClip, string tempPath)
    {
        return tempPath;
    }

    /// <summary>
    /// Loads a prefab from Resources/Animations and adds its clip named tempClipName to
    /// currentObj's Animation. Clip Wave with an empty path loads Animations/Generic@Wave. A failed
    /// load adds nothing, and currentObj must be set first.
    /// </summary>
    private void loadDynamicAnimation(string tempPath, string tempClipName)
    {

        if (tempPath != string.Empty)
        {
            animInstance = (Resources.Load("Animations/" + tempPath) as GameObject);
        }
        else
        {
            animInstance = (Resources.Load("Animations/Generic@" + tempClipName) as GameObject);
        }
        if (animInstance != null)
        {
            currentObj.GetComponent<Animation>().AddClip(animInstance.GetComponent<Animation>().GetClip(tempClipName), tempClipName);
        }
    }
}
