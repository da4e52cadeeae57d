/*
 * Drives a group of legacy Animation clips on scene objects as one timed sequence event, then
 * sends the characters back to an idle pose. Reload, which also runs in the editor, keeps each
 * entry's cached names, clip lengths and the event duration in step with the assigned assets.
 * Start turns frame numbers into seconds, Play resolves each target object and clip and then
 * crossfades it or blends it additively, and Stop puts Player and NPC targets back into an idle.
 * All four loops use the same field x as their index, so none of these methods may be called from
 * inside another one's loop.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class AnimMultiEvent : GameEvent
{
    /// <summary>
    /// When set, Start, Play and Stop skip all per-entry work, but they still call the base class
    /// so the sequence timing goes on.
    /// </summary>
    public bool muteEvent;
    /// <summary>
    /// One entry per animated object. Each entry carries the target, the clip, the playback options
    /// and cached names and paths that Play and Stop read back.
    /// </summary>
    public AnimMultiEventAnimation[] AnimationGroup;
    /// <summary>
    /// Holds the most recent Resources prefab loaded by loadDynamicAnimation. It is overwritten on
    /// every call.
    /// </summary>
    private GameObject animInstance;
    /// <summary>
    /// Set by StopEarly. While it is true, Stop leaves the targets in their current pose.
    /// </summary>
    private bool skipping;
    public bool animEventPlaying;
    /// <summary>
    /// Loop index shared by Reload, Start, Play and Stop.
    /// </summary>
    private int x;
    /// <summary>
    /// The name of each value ("EventArg1" and so on) is the key looked up in
    /// PosScript.GlobalContext. None means no lookup.
    /// </summary>
    public enum argsEnum
    {
        None = 0, 
        EventArg1 = 1, 
        EventArg2 = 2, 
        EventArg3 = 3, 
        EventArg4 = 4, 
        EventArg5 = 5, 
        EventArg6 = 6, 
        EventArg7 = 7, 
        EventArg8 = 8, 
        EventArg9 = 9, 
        EventArg10 = 10, 
        EventArg11 = 11, 
        EventArg12 = 12, 
        EventArg13 = 13, 
        EventArg14 = 14, 
        EventArg15 = 15, 
    }

    public AnimMultiEvent()
    {
    }

    /// <summary>
    /// Refreshes the cached per-entry data from the assigned assets and sets the event duration
    /// from the clip length scaled by speed. Entries with no clip are skipped for timing but can
    /// still update their object and idle names.
    /// </summary>
    public override void Reload()
    {
		// Hold the values of the current entry only. Each entry with a non-looping clip overwrites
		// duration, so the last such entry in the array decides it.
		float tempAnimationSpeed = 0f;
		float tempClipLength = 0f;
		
		x = 0;
        while (x < AnimationGroup.Length)
        {
			// Treats a speed of 0 as normal speed, so the length divide further down never divides
			// by zero.
			if(AnimationGroup[x].animationSpeed == 0f)
			{
				AnimationGroup[x].animationSpeed = 1f;
			}
			
			if(AnimationGroup[x].animationClip != null)
			{
				tempAnimationSpeed = AnimationGroup[x].animationSpeed;
				tempClipLength = AnimationGroup[x].animationClip.length;
				
				if(tempAnimationSpeed == 0f)
					return;
			
				// Reverse playback takes as long as forward playback, so only the magnitude of the
				// speed counts.
				if(tempAnimationSpeed < 0f)
				{
					tempAnimationSpeed = tempAnimationSpeed * -1f;//make it postive
				}
				
				// Example: a 2 s clip at speed -0.5 becomes 0.5, giving 2 / 0.5 = 4 s.
				tempClipLength = AnimationGroup[x].animationClip.length/tempAnimationSpeed;
			
				try
				{
					// A looping clip has no natural end, so the event keeps whatever duration it
					// already has.
					if(AnimationGroup[x].animationWrapMode != WrapMode.Loop)//don't set duration on looping events
					{
						// Round-trips through the TimeSpan string form before comparing. duration
						// is only assigned when the value differs, so repeated editor reloads
						// leave it alone.
						if(System.TimeSpan.Parse(System.TimeSpan.FromSeconds(tempClipLength).ToString()) != this.duration)
						{
							this.duration = System.TimeSpan.Parse(System.TimeSpan.FromSeconds(tempClipLength).ToString());
						}
					}
				}
				catch
				{
					// FromSeconds throws for lengths that are NaN or out of range. The exception
					// is logged with the inputs and the duration is left unchanged.
					Debug.LogError("Invalid AnimMultiEvent duration calculated: Clip Length: "+AnimationGroup[x].animationClip.length+" Tmp Speed: "+tempAnimationSpeed+" Tmp Length: "+tempClipLength);
				}
			}
            // missingWarned makes this message appear once per entry, not on every reload.
            if (!AnimationGroup[x].missingWarned && AnimationGroup[x].animationClip == null && AnimationGroup[x].clipString == string.Empty)
            {
                AnimationGroup[x].missingWarned = true;
                Debug.Log("There's no animation clip assigned to this event - " + this.gameObject.name + " in this sequence - " + this.transform.parent.gameObject.name);
            }
            // Keeps objName in step with the assigned object, so Play can find it again by name
            // with GameObject.Find.
            if (AnimationGroup[x].obj && this.AnimationGroup[x].obj.name != null && AnimationGroup[x].obj.name != AnimationGroup[x].objName)
            {
                AnimationGroup[x].objName = AnimationGroup[x].obj.name;
            }
            // clipCurrent remembers the clip name the path was last taken for, so the path is only
            // fetched again when the clip changes.
            if (AnimationGroup[x].animationClip)
            {
                AnimationGroup[x].clipString = AnimationGroup[x].animationClip.name;
				if(AnimationGroup[x].clipCurrent != AnimationGroup[x].clipString)
				{
					AnimationGroup[x].clipCurrent = AnimationGroup[x].clipString;
					// getAnimationPath hands back the path it is given, so clipPath keeps its
					// stored value.
					AnimationGroup[x].clipPath = this.getAnimationPath(AnimationGroup[x].animationClip, AnimationGroup[x].clipPath);
				}
            }
			if (AnimationGroup[x].idleAnimation)
			{
				AnimationGroup[x].idleAnimationName = AnimationGroup[x].idleAnimation.name;
				if(AnimationGroup[x].idleAnimationCurrent != AnimationGroup[x].idleAnimationName)
				{
					AnimationGroup[x].idleAnimationCurrent = AnimationGroup[x].idleAnimationName;
					AnimationGroup[x].idleAnimationPath = getAnimationPath(AnimationGroup[x].idleAnimation, AnimationGroup[x].idleAnimationPath);
				}
			}
            // animationTime always follows the clip length. animEndTime is only filled in when it
            // is still 0.
            if (AnimationGroup[x].animationClip != null && AnimationGroup[x].animationTime != AnimationGroup[x].animationClip.length)
            {
                AnimationGroup[x].animationTime = AnimationGroup[x].animationClip.length;
            }
            if (AnimationGroup[x].animationClip != null && AnimationGroup[x].animEndTime == 0f)
            {
                AnimationGroup[x].animEndTime = AnimationGroup[x].animationClip.length;
            }
            x++;
        }
    }

    /// <summary>
    /// Converts frame markers into seconds at a fixed 30 frames per second, and caches the clip
    /// name and path that Play uses to find the clip on the target. This has to run before Play for
    /// the start time to apply.
    /// </summary>
    public void Start()
    {
        if (!this.muteEvent)
        {
            x = 0;
            while (x < this.AnimationGroup.Length)
            {
                // Clears the end time first, so an entry with animEndFrame 0 ends up with 0 here
                // even if Reload filled in the clip length.
                this.AnimationGroup[x].animEndTime = 0f;
                if (this.AnimationGroup[x].animStartFrame != 0)
                {
                    // Example: animStartFrame 45 gives 45 / 30 = 1.5 s. Frame 0 leaves
                    // animStartTime at its stored value.
                    this.AnimationGroup[x].animStartTime = this.AnimationGroup[x].animStartFrame / 30f;
                }
                if (this.AnimationGroup[x].animEndFrame != 0)
                {
                    this.AnimationGroup[x].animEndTime = this.AnimationGroup[x].animEndFrame / 30f;
                }
                if (this.AnimationGroup[x].animationClip)
                {
                    AnimationGroup[x].clipString = AnimationGroup[x].animationClip.name;
                    this.AnimationGroup[x].clipPath = getAnimationPath(AnimationGroup[x].animationClip, AnimationGroup[x].clipPath);
                }
                x++;
            }
        }
        return;
    }

    /// <summary>
    /// For each entry, resolves the target, makes sure the clip is present on its Animation
    /// component, sets the wrap mode, speed and start time, and then crossfades the clip or blends
    /// it on an additive layer.
    /// </summary>
    public override void Play()
    {
        if (!this.muteEvent)
        {
            animEventPlaying = true;
            x = 0;
            while (x < this.AnimationGroup.Length)
            {
                // A bound argument replaces objName with the string stored in the global context
                // under the argument's name.
                if (!this.AnimationGroup[x].objectArgument.ToString().Equals("None"))
                {
                    this.AnimationGroup[x].objName = (string)PosScript.GlobalContext.Get<string>(this.AnimationGroup[x].objectArgument.ToString());
                }
                // Looks the object up again when none is assigned, or when an argument has just
                // replaced the name.
                if (this.AnimationGroup[x].obj == null || !this.AnimationGroup[x].objectArgument.ToString().Equals("None"))
                {
					// Example: "HeroWithLocomotion" looks up "Hero".
					if(AnimationGroup[x].objName != null && AnimationGroup[x].objName.EndsWith("WithLocomotion"))
					{
						this.AnimationGroup[x].obj = GameObject.Find(AnimationGroup[x].objName.Replace("WithLocomotion",string.Empty));
					}
					else
					{
						this.AnimationGroup[x].obj = GameObject.Find(AnimationGroup[x].objName);
					}
					// If the shortened name finds nothing, tries the full name.
					if(!this.AnimationGroup[x].obj)
					{
						this.AnimationGroup[x].obj = GameObject.Find(AnimationGroup[x].objName);
					}
                }
                // Entries whose object can't be found are skipped entirely.
                if (this.AnimationGroup[x].obj)
                {
                    // The clip name isn't on the target's Animation component yet, so it is loaded
                    // from Resources and added before playing.
                    if (this.AnimationGroup[x].clipString != string.Empty && this.AnimationGroup[x].obj && this.AnimationGroup[x].obj.GetComponent<Animation>().GetClip(this.AnimationGroup[x].clipString) == null)
                    {

                        if (this.AnimationGroup[x].obj && this.AnimationGroup[x].animationClip != null)
                        {
                            this.AnimationGroup[x].clipPath = this.getAnimationPath(AnimationGroup[x].animationClip, AnimationGroup[x].clipPath);
                            // loadDynamicAnimation adds the clip to the object and returns the
                            // same object.
                            this.AnimationGroup[x].obj = this.loadDynamicAnimation(this.AnimationGroup[x].clipPath, AnimationGroup[x].clipString, AnimationGroup[x].obj);
                        }
                        if (this.AnimationGroup[x].obj && this.AnimationGroup[x].obj.GetComponent<Animation>().GetClip(this.AnimationGroup[x].clipString) != null)
                        {
                            this.AnimationGroup[x].animationClip = this.AnimationGroup[x].obj.GetComponent<Animation>().GetClip(this.AnimationGroup[x].clipString);
                        }
                        else if (this.AnimationGroup[x].obj && this.AnimationGroup[x].obj.GetComponent<Animation>().GetClip(this.AnimationGroup[x].clipString) == null)
                        {
                            // Loading did not make the clip available, so the clip has to be
                            // assigned on the object in advance.
                            Debug.LogWarning("Assign clip " + this.AnimationGroup[x].clipString + " to " + this.AnimationGroup[x].objName + "'s preloader");
                        }
                    }
                    // A bound clip argument picks the clip by name from those already on the
                    // target. The result is null if the target has none by that name.
                    if (!this.AnimationGroup[x].clipArgument.ToString().Equals("None"))
                    {
                        this.AnimationGroup[x].animationClipName = (string)PosScript.GlobalContext.Get<string>(this.AnimationGroup[x].clipArgument.ToString());
                        this.AnimationGroup[x].animationClip = this.AnimationGroup[x].obj.GetComponent<Animation>().GetClip(this.AnimationGroup[x].animationClipName);
                    }
                    if (this.AnimationGroup[x].animationClip != null)
                    {
                        // Fetches the AnimationState the target holds for this clip. The speed,
                        // time, layer and blend settings below are all applied to it.
                        this.AnimationGroup[x].anim = this.AnimationGroup[x].obj.GetComponent<Animation>()[this.AnimationGroup[x].animationClip.name];
                        if (!this.AnimationGroup[x].anim)
                        {
                            Debug.LogWarning(string.Concat(new object[]
							{
								"This object ", 
								this.AnimationGroup[x].obj.name, 
								" is missing this animation ", 
								this.AnimationGroup[x].animationClip.name, 
								" for this event ", 
								this.gameObject.name
							}));
                        }
                        else
                        {
                            this.AnimationGroup[x].anim.wrapMode = this.AnimationGroup[x].animationWrapMode;
                            // A plain, non-additive clip left on Default wrap mode is set to
                            // ClampForever so it holds its last frame instead of snapping back.
                            // ignoreDefault and ignoreClamping turn this off.
                            if (!this.AnimationGroup[x].ignoreDefault && !this.AnimationGroup[x].additiveAnimation1 && !this.AnimationGroup[x].additiveAnimation2 && !this.AnimationGroup[x].additiveAnimation3 && !this.AnimationGroup[x].additiveAnimation4 && !this.AnimationGroup[x].additiveAnimation5 && !this.AnimationGroup[x].additiveAnimation6 && !this.AnimationGroup[x].additiveAnimation7 && !this.AnimationGroup[x].additiveAnimation8 && (this.AnimationGroup[x].animationWrapMode == WrapMode.Default && !this.AnimationGroup[x].ignoreClamping))
                            {
                                this.AnimationGroup[x].anim.wrapMode = WrapMode.ClampForever;
                            }
                            this.AnimationGroup[x].anim.speed = this.AnimationGroup[x].animationSpeed;
                            // A start time of 0 leaves the state's current time as it is.
                            if (this.AnimationGroup[x].animStartTime != 0f)
                            {
                                this.AnimationGroup[x].anim.time = this.AnimationGroup[x].animStartTime;
                            }
                            // Non-additive entries replace whatever the target is playing, fading
                            // over crossfadeTime seconds.
                            if (this.AnimationGroup[x].obj.GetComponent<Animation>()[this.AnimationGroup[x].animationClip.name] != null && (!this.AnimationGroup[x].additiveAnimation1 && !this.AnimationGroup[x].additiveAnimation2 && !this.AnimationGroup[x].additiveAnimation3 && !this.AnimationGroup[x].additiveAnimation4 && !this.AnimationGroup[x].additiveAnimation5 && !this.AnimationGroup[x].additiveAnimation6 && !this.AnimationGroup[x].additiveAnimation7 && !this.AnimationGroup[x].additiveAnimation8))
                            {
                                this.AnimationGroup[x].obj.GetComponent<Animation>().CrossFade(this.AnimationGroup[x].animationClip.name, this.AnimationGroup[x].crossfadeTime);
                            }
                            if (this.AnimationGroup[x].additiveAnimation1 || this.AnimationGroup[x].additiveAnimation2 || this.AnimationGroup[x].additiveAnimation3 || this.AnimationGroup[x].additiveAnimation4 || this.AnimationGroup[x].additiveAnimation5 || this.AnimationGroup[x].additiveAnimation6 || this.AnimationGroup[x].additiveAnimation7 || this.AnimationGroup[x].additiveAnimation8)
                            {
                                // When more than one additive flag is set, the first one in order
                                // 1 to 8 chooses the layer, from 10 up to 17.
                                if (this.AnimationGroup[x].additiveAnimation1)
                                {
                                    this.AnimationGroup[x].anim.layer = 10;
                                }
                                else if (this.AnimationGroup[x].additiveAnimation2)
                                {
                                    this.AnimationGroup[x].anim.layer = 11;
                                }
                                else if (this.AnimationGroup[x].additiveAnimation3)
                                {
                                    this.AnimationGroup[x].anim.layer = 12;
                                }
                                else if (this.AnimationGroup[x].additiveAnimation4)
                                {
                                    this.AnimationGroup[x].anim.layer = 13;
                                }
                                else if (this.AnimationGroup[x].additiveAnimation5)
                                {
                                    this.AnimationGroup[x].anim.layer = 14;
                                }
                                else if (this.AnimationGroup[x].additiveAnimation6)
                                {
                                    this.AnimationGroup[x].anim.layer = 15;
                                }
                                else if (this.AnimationGroup[x].additiveAnimation7)
                                {
                                    this.AnimationGroup[x].anim.layer = 16;
                                }
                                else if (this.AnimationGroup[x].additiveAnimation8)
                                {
                                    this.AnimationGroup[x].anim.layer = 17;
                                }
                                // Additive states add on top of the base pose instead of replacing
                                // it, fading in to animationWeight over crossfadeTime.
                                this.AnimationGroup[x].anim.blendMode = AnimationBlendMode.Additive;
                                this.AnimationGroup[x].obj.GetComponent<Animation>().Blend(this.AnimationGroup[x].anim.name, this.AnimationGroup[x].animationWeight, this.AnimationGroup[x].crossfadeTime);
                            }
                        }
                    }
                }
                x++;
            }
        }
        // Runs even when muted, so the event still takes part in the sequence.
        base.Play();
    }

    public override void UpdateState()
    {
    }

    /// <summary>
    /// The first Stop still restores idles, because skipping is only set after it. While skipping
    /// stays true, later Stop calls skip the per-entry reset.
    /// </summary>
    public void StopEarly()
    {
        this.Stop();
        this.skipping = true;
        return;
    }

    /// <summary>
    /// Returns each Player or NPC target to an idle pose, unless its entry holds its animation.
    /// Additive entries are stopped and rewound instead.
    /// </summary>
    public override void Stop()
    {
        if (!this.muteEvent && !this.skipping)
        {
            animEventPlaying = false;
            x = 0;
            while (x < this.AnimationGroup.Length)
            {
				// An entry with holdAnimation keeps its pose; the entries after it still go idle.
				if(this.AnimationGroup[x].holdAnimation)
				{
					x++;
					continue;
				}
				
                // Only objects tagged Player or NPC go back to an idle. Other targets stay as they
                // are.
                if (this.AnimationGroup[x].obj && 
					(this.AnimationGroup[x].obj.tag == "Player" || 
						this.AnimationGroup[x].obj.tag == "NPC"))
                {
                    if (!this.AnimationGroup[x].additiveAnimation1 && 
						!this.AnimationGroup[x].additiveAnimation2 && 
						!this.AnimationGroup[x].additiveAnimation3 && 
						!this.AnimationGroup[x].additiveAnimation4 && 
						!this.AnimationGroup[x].additiveAnimation5 && 
						!this.AnimationGroup[x].additiveAnimation6 && 
						!this.AnimationGroup[x].additiveAnimation7 && 
						!this.AnimationGroup[x].additiveAnimation8)
                    {
                        // With no idle assigned, a character with CharacterProperties keeps its
                        // current idle or falls back to a clip named "MotionGroup1". Without
                        // CharacterProperties it crossfades to a clip named "Idle" if it has one.
                        if (this.AnimationGroup[x].idleAnimation == null)
                        {
                            if (this.AnimationGroup[x].obj.GetComponent<CharacterProperties>() != null)
                            {
                                if (this.AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle == null && this.AnimationGroup[x].obj.GetComponent<Animation>().GetClip("MotionGroup1") != null)
                                {
                                    this.AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle = this.AnimationGroup[x].obj.GetComponent<Animation>().GetClip("MotionGroup1");
                                }
                            }
                            else if (this.AnimationGroup[x].obj.GetComponent<Animation>().GetClip("Idle") != null)
                            {
                                this.AnimationGroup[x].obj.GetComponent<Animation>().CrossFade("Idle", this.AnimationGroup[x].endCrossfadeTime);
                            }
                        }
                        else if (this.AnimationGroup[x].obj.GetComponent<Animation>().GetClip(this.AnimationGroup[x].idleAnimationName) == null)
                        {
                            // The assigned idle isn't on the target yet, so it is loaded from
                            // Resources in the same way as loadDynamicAnimation, under the idle's
                            // own name.
                            this.AnimationGroup[x].idleAnimationPath = this.getAnimationPath(AnimationGroup[x].idleAnimation, AnimationGroup[x].idleAnimationPath);
                            if (this.AnimationGroup[x].idleAnimationPath != string.Empty)
                            {
                                this.AnimationGroup[x].idleInstance = (UnityEngine.Resources.Load("Animations/" + this.AnimationGroup[x].idleAnimationPath) as GameObject);
                            }
                            else
                            {
                                this.AnimationGroup[x].idleInstance = (UnityEngine.Resources.Load("Animations/Generic@" + this.AnimationGroup[x].idleAnimationName) as GameObject);
                            }
                            if (this.AnimationGroup[x].idleInstance != null)
                            {
                                // Adds the prefab's default clip under idleAnimationName, so that
                                // later GetClip lookups by that name find it.
                                this.AnimationGroup[x].obj.GetComponent<Animation>().AddClip(this.AnimationGroup[x].idleInstance.GetComponent<Animation>().clip, this.AnimationGroup[x].idleAnimationName);
                                if (this.AnimationGroup[x].obj && this.AnimationGroup[x].obj.GetComponent<CharacterProperties>() != null && this.AnimationGroup[x].idleInstance.GetComponent<Animation>().clip != null)
                                {
                                    this.AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle = this.AnimationGroup[x].idleInstance.GetComponent<Animation>().clip;
                                }
                            }
                            else
                            {
                                Debug.LogWarning("This idle clip: " + this.AnimationGroup[x].idleAnimationName + " is either missing or split.");
                            }
                        }
                        else if (this.AnimationGroup[x].obj.GetComponent<CharacterProperties>() != null)
                        {
                            this.AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle = this.AnimationGroup[x].obj.GetComponent<Animation>().GetClip(this.AnimationGroup[x].idleAnimationName);
                        }
                        // The final crossfade uses the character's currentIdle. A target without
                        // CharacterProperties logs this message even after it has crossfaded to
                        // "Idle" above.
                        if (this.AnimationGroup[x].obj.GetComponent<CharacterProperties>() != null && this.AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle != null)
                        {
                            this.AnimationGroup[x].obj.GetComponent<Animation>().CrossFade(this.AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle.name, this.AnimationGroup[x].endCrossfadeTime);
                        }
                        else
                        {
                            Debug.Log("In sequence: " + this.transform.parent.name + " object " + this.AnimationGroup[x].objName + " isn't assigned any idle to go back to");
                        }
                    }
                    else if (this.AnimationGroup[x].anim)
                    {
                        // Resetting time to 0 means the next Play starts the additive state from
                        // its beginning.
                        this.AnimationGroup[x].obj.GetComponent<Animation>().Stop(this.AnimationGroup[x].anim.name);
                        this.AnimationGroup[x].anim.time = 0f;
                    }
                }
                x++;
            }
        }
        base.Stop();
        return;
    }

    /// <summary>
    /// Returns tempPath unchanged. tempClip is not read.
    /// </summary>
    private string getAnimationPath(AnimationClip tempClip, string tempPath)
    {
        return tempPath;
    }

    /// <summary>
    /// Loads a prefab from Resources/Animations, either by stored path or as "Generic@" plus the
    /// clip name, and copies its clip of that name onto inObj's Animation component. Returns inObj
    /// itself.
    /// </summary>
    private GameObject loadDynamicAnimation(string tempPath, string tempClipName, GameObject inObj)
    {
        if (tempPath != string.Empty)
        {
            this.animInstance = UnityEngine.Resources.Load("Animations/" + tempPath) as GameObject;
        }
        else
        {
            this.animInstance = UnityEngine.Resources.Load("Animations/Generic@" + tempClipName) as GameObject;
        }
        if (this.animInstance != null)
        {
            // If no prefab is found, nothing is added, and Play then warns that the clip must be
            // preassigned.
            inObj.GetComponent<Animation>().AddClip(this.animInstance.GetComponent<Animation>().GetClip(tempClipName), tempClipName);
        }
        return inObj;
    }
}
