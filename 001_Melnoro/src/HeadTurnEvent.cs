/*
 * Drives additive head-turn, head-tilt and eye-turn animation clips on a character from signed
 * weight curves over the event's duration. Play resolves the character and builds a pair of
 * opposite clip names for each enabled axis from the chosen layer. It then loads any missing clips
 * from Resources and blends each pair to its curve's starting value. UpdateState advances a clock
 * each frame and, through evaluateCurve, gives the positive half of a curve to the first clip of
 * its pair and the negative half to the second. Stop fades the pairs back to zero unless a hold
 * flag keeps the pose, and Reload copies one curve field onto another on request.
 */
using UnityEngine;
using System;

/// <summary>
/// Head settings edited in the Inspector; each enabled flag adds a pair of opposite clips driven by
/// its own curve, all on the same layer name and all scaled by lookWeight.
/// </summary>
[Serializable]
public class HeadTurnEventGeneral {

    // general turning of the head, most of the time
    public bool turnLeftRight = false;
    public bool turnUpDown = false;
    public bool tiltLeftRight = false;

    /// <summary>
    /// lookWeight scales curve values during updates; lookStartSpeed and lookStopSpeed are blend
    /// times in seconds used by Play and Stop.
    /// </summary>
    public float lookWeight = 1.0f;
    public float lookStartSpeed = 0.3f;
    public float lookStopSpeed = 0.3f;

    public HeadTurnEvent.layersEnum layer;
    
    /// <summary>
    /// When set, Play blends in over lookStartSpeed and the curve only takes over after that time,
    /// and Stop fades out over lookStopSpeed instead of almost at once.
    /// </summary>
    public bool blendWeightCurve = false;
    public AnimationCurve turnLeftRightWeightCurve = null;
    public AnimationCurve turnUpDownWeightCurve = null;
    public AnimationCurve tiltLeftRightWeightCurve = null;

    /// <summary>
    /// Keeps the head clips at their last weights after Stop.
    /// </summary>
    public bool holdHeadPosition = false;

}

/// <summary>
/// Eye settings, handled like the head group but with clip names that include the character's name.
/// </summary>
[Serializable]
public class HeadTurnEventEyes {

    // eye turning - used for after checking something out
    public bool turnLeftRight = false;
    public bool turnUpDown = false;

    public HeadTurnEvent.layersEnum turnlayer;

    public float turnWeight = 1.0f;
    public float turnStartSpeed = 0.3f;
    public float turnStopSpeed = 0.3f;

    public bool blendTurnWeightCurve = false;
    public AnimationCurve turnLeftRightWeightCurve = null;
    public AnimationCurve turnUpDownWeightCurve = null;

    public bool holdEyeTurnPosition = false;

    /// <summary>
    /// Filled by Play with the eye clip names, so that UpdateState and Stop address the same clips.
    /// </summary>
    [HideInInspector]
    public string clipName = null;
    [HideInInspector]
    public string clipName2 = null;
    [HideInInspector]
    public string clipName3 = null;
    [HideInInspector]
    public string clipName4 = null;


}

/// <summary>
/// Inspector request to copy one curve field onto another; Reload carries it out only when both
/// copyCurve and copyCurveConfirm are set, then clears the request.
/// </summary>
[Serializable]
public class HeadTurnEventCopyParameters {

    // used to copy head turn curves to the current head turn curves
    public HeadTurnEvent.HeadTurnEventCurvesEnum sourceCurveName;
    [HideInInspector]
    private AnimationCurve sourceCurve;
    public HeadTurnEvent.HeadTurnEventCurvesEnum destinationCurveName;
    [HideInInspector]
    private AnimationCurve destinationCurve;
    public bool copyCurve = false;
    public bool copyCurveConfirm = false;

}

public class HeadTurnEvent : GameEvent {

    // curves that can be copied from one to another
    public enum HeadTurnEventCurvesEnum {
        /// <summary>
        /// None maps to no curve in loadCurve and is ignored by copyCurve.
        /// </summary>
        None,
        turnLeftRightWeightCurve,
        turnUpDownWeightCurve,
        tiltLeftRightWeightCurve,
        eyesTurnLeftRightCurve,
        eyesTurnUpLeftCurve
     }

    // enum used for current head turn layer
    public enum layersEnum {
        /// <summary>
        /// The member name, such as Layer2, is appended to clip and resource names.
        /// </summary>
        Layer1,
        Layer2,
        Layer3,
        Layer4
    }
    
    public GameObject obj;
    public string objName;
    /// <summary>
    /// Character actually animated; kept between plays and replaced when obj points elsewhere.
    /// </summary>
    [HideInInspector]
    public GameObject currentObj;

    public HeadTurnEventGeneral GeneralGroup;
    public HeadTurnEventEyes EyeGroup;
    public HeadTurnEventCopyParameters CopyParameters;

    public bool muteEvent = false;

    /// <summary>
    /// Head clip pairs are 1/2 for left/right, 3/4 for up/down and 5/6 for tilt left/right; each
    /// pair is set only when its axis flag is on.
    /// </summary>
    private string clipName;
    private string clipName2;
    private string clipName3;
    private string clipName4;
    private string clipName5;
    private string clipName6;

    private float currentTime = 0.0f;
    
    /// <summary>
    /// Curve positions used at Play: the start-blend time as a fraction of the duration, for
    /// example 0.3 s of a 1.5 s event gives 0.2.
    /// </summary>
    private float normalizedTime;
    private float eyeTurnNormalizedTime;
    
    private float totalTime;

    private float currentWeight;

    /// <summary>
    /// Holds an underscore plus the character's headTurnPrefix for the head resource path; empty
    /// when no prefix has been set.
    /// </summary>
    private string currentHeadTurnPrefix = string.Empty;

    public HeadTurnEvent() {}

    public override void Reload () {

        if(obj && obj.name != objName) {
            objName = obj.name;
        }

        // check if we need to copy a curve...
        if(CopyParameters.copyCurve && CopyParameters.copyCurveConfirm) {
            // A None source gives null, so nothing is copied, but the request is still cleared
            // below.
            AnimationCurve tempCurve = loadCurve(CopyParameters.sourceCurveName);
            if(tempCurve != null) {
                Debug.LogWarning("Copying Fcurve Curve ");
                copyCurve(CopyParameters.destinationCurveName, tempCurve);
            }

            // reset stuff to null
            CopyParameters.sourceCurveName = HeadTurnEventCurvesEnum.None;
            CopyParameters.destinationCurveName = HeadTurnEventCurvesEnum.None;
            CopyParameters.copyCurve = false;
            CopyParameters.copyCurveConfirm = false;
        }
    }

    public override void Play() {
        // A paused sequence resuming plays its events again: the turn goes on where it was.
        if (isPaused) {
            base.Play();
            return;
        }
        // Restarts the curve clock that UpdateState advances.
        currentTime = 0.0f;
        // The whole duration in seconds. For example, 1 s 250 ms gives 1.25.
        totalTime = (float)duration.TotalSeconds;

        // Only with start blending is the first curve value read at the end of the blend-in, for
        // example 0.3 s of a 2 s event evaluates the curve at 0.15.
        if(GeneralGroup.blendWeightCurve) {
            normalizedTime = (GeneralGroup.lookStartSpeed / totalTime);
        }

        if(EyeGroup.blendTurnWeightCurve) {
            eyeTurnNormalizedTime = (EyeGroup.turnStartSpeed/totalTime);
        }

        if(muteEvent == false) {

            // refresh the obj if needed
            if(currentObj && obj && currentObj != obj) {
                // A cached character that no longer matches obj is dropped, so the lookup below
                // takes obj.
                currentObj = null;
            }

            // in case the dwrap character does not load yet
            if(!currentObj) {
                if(!obj) {
                    currentObj = GameObject.Find(objName);
                } else {
                    currentObj = obj;
                }
            }

            // Example: prefix B gives "_B", so the head resource becomes
            // Generic@Script_B_TalkHead_HeadTurnTiltLayer1.
            if(currentObj && currentObj.GetComponent<CharacterProperties>() && currentObj.GetComponent<CharacterProperties>().headTurnPrefix != string.Empty) {
                currentHeadTurnPrefix = "_" + currentObj.GetComponent<CharacterProperties>().headTurnPrefix;
            }

            // Example with layer Layer2: Script_TalkHead_HeadTurnLeftLayer2 and
            // Script_TalkHead_HeadTurnRightLayer2.
            if(GeneralGroup.turnLeftRight == true) {
                clipName = "Script_TalkHead_HeadTurnLeft" + GeneralGroup.layer.ToString();
                clipName2 = "Script_TalkHead_HeadTurnRight" + GeneralGroup.layer.ToString();
            } 
            if(GeneralGroup.turnUpDown == true) {
                clipName3 = "Script_TalkHead_HeadTurnUp" + GeneralGroup.layer.ToString();
                clipName4 = "Script_TalkHead_HeadTurnDown" + GeneralGroup.layer.ToString();
            }
            if(GeneralGroup.tiltLeftRight == true) {
                clipName5 = "Script_TalkHead_HeadTiltLeft" + GeneralGroup.layer.ToString();
                clipName6 = "Script_TalkHead_HeadTiltRight" + GeneralGroup.layer.ToString();
            }

            // eyes use a different naming convention...
            if(EyeGroup.turnLeftRight == true && currentObj) {
                // Example: a character named Guide on Layer3 gives
                // Script_TalkHead_Guide_EyeTurnLeftLayer3, loaded from the resource
                // Generic@Script_TalkHead_Guide_EyeTurn.
                EyeGroup.clipName = "Script_TalkHead_" + currentObj.name + "_EyeTurnLeft" + EyeGroup.turnlayer.ToString();
                EyeGroup.clipName2 = "Script_TalkHead_" + currentObj.name+ "_EyeTurnRight" + EyeGroup.turnlayer.ToString();
            } 
            if(EyeGroup.turnUpDown == true && currentObj) {
                EyeGroup.clipName3 = "Script_TalkHead_" +  currentObj.name+ "_EyeTurnUp" + EyeGroup.turnlayer.ToString();
                EyeGroup.clipName4 = "Script_TalkHead_" +  currentObj.name+ "_EyeTurnDown" + EyeGroup.turnlayer.ToString();
            }
            
            // set the first frames weight in each curve
            if(GeneralGroup.turnLeftRight == true) {
                // All head axes share one resource per layer; the eye axes below use the eye start
                // time and eye blend speed instead.
                initializeHeadTurnDirection(clipName, clipName2, "Generic@Script" + currentHeadTurnPrefix + "_TalkHead_HeadTurnTilt" + GeneralGroup.layer, GeneralGroup.turnLeftRightWeightCurve, normalizedTime, GeneralGroup.lookStartSpeed, GeneralGroup.layer.ToString());
            }
            if(GeneralGroup.turnUpDown == true) {
                initializeHeadTurnDirection(clipName3, clipName4, "Generic@Script" + currentHeadTurnPrefix + "_TalkHead_HeadTurnTilt" + GeneralGroup.layer, GeneralGroup.turnUpDownWeightCurve, normalizedTime, GeneralGroup.lookStartSpeed, GeneralGroup.layer.ToString());
            }
            if(GeneralGroup.tiltLeftRight == true) {
                initializeHeadTurnDirection(clipName5, clipName6, "Generic@Script" + currentHeadTurnPrefix + "_TalkHead_HeadTurnTilt" + GeneralGroup.layer, GeneralGroup.tiltLeftRightWeightCurve, normalizedTime, GeneralGroup.lookStartSpeed, GeneralGroup.layer.ToString());
            }
            // eyes...
            if(EyeGroup.turnLeftRight == true && currentObj) {
                initializeHeadTurnDirection(EyeGroup.clipName, EyeGroup.clipName2, "Generic@Script_TalkHead_" + currentObj.name + "_EyeTurn", EyeGroup.turnLeftRightWeightCurve, eyeTurnNormalizedTime, EyeGroup.turnStartSpeed, EyeGroup.turnlayer.ToString());
            }
            if(EyeGroup.turnUpDown == true && currentObj) {
                initializeHeadTurnDirection(EyeGroup.clipName3, EyeGroup.clipName4, "Generic@Script_TalkHead_" + currentObj.name + "_EyeTurn", EyeGroup.turnUpDownWeightCurve, eyeTurnNormalizedTime, EyeGroup.turnStartSpeed, EyeGroup.turnlayer.ToString());
            }
            
        }
        base.Play();
    }

    public override void UpdateState() {

        if(muteEvent == false) {
            // If we don't have an obj for some reason, don't advance curves. Also, if the time duration is 0
            // don't evaluate the curves. This can happen when a dialog is interrupted.
            if(currentObj && time.TotalMilliseconds > 0) {

                // Get the normalized time of our curve...
                currentTime += Time.deltaTime;
                // Example: 0.5 s into a 2 s event gives 0.25; the eye curves below are read at
                // this same fraction.
                normalizedTime = (currentTime/totalTime);
                
                // update main head curves...
                if(GeneralGroup.blendWeightCurve == false || currentTime >= GeneralGroup.lookStartSpeed) {
                    // With blending on, the Blend started in Play is left to run until
                    // lookStartSpeed has passed; without blending the curve sets the weights from
                    // the first frame.
                    if(GeneralGroup.turnLeftRight == true) {
                        evaluateCurve(clipName, clipName2, GeneralGroup.turnLeftRightWeightCurve.Evaluate(normalizedTime), GeneralGroup.lookWeight);
                    }
                    if(GeneralGroup.turnUpDown == true) {
                        evaluateCurve(clipName3, clipName4, GeneralGroup.turnUpDownWeightCurve.Evaluate(normalizedTime), GeneralGroup.lookWeight);
                    }
                    if(GeneralGroup.tiltLeftRight == true) {
                        evaluateCurve(clipName5, clipName6, GeneralGroup.tiltLeftRightWeightCurve.Evaluate(normalizedTime), GeneralGroup.lookWeight);
                    }
                }
                
                // update eye head curves...
                if(EyeGroup.blendTurnWeightCurve == false || currentTime >= EyeGroup.turnStartSpeed) {
                    // The same gate applies to the eyes, timed by turnStartSpeed.
                    if(EyeGroup.turnLeftRight == true) {
                        evaluateCurve(EyeGroup.clipName, EyeGroup.clipName2, EyeGroup.turnLeftRightWeightCurve.Evaluate(normalizedTime), EyeGroup.turnWeight);
                    }
                    if(EyeGroup.turnUpDown == true) {
                        evaluateCurve(EyeGroup.clipName3, EyeGroup.clipName4, EyeGroup.turnUpDownWeightCurve.Evaluate(normalizedTime), EyeGroup.turnWeight);
                    }
                }
            }
        }
    }

    public override void Stop() {
        // Fade-out times; replaced by 0.001 s below when the matching group does not blend, so its
        // clips drop out almost at once.
        float tempHeadPlayTime = GeneralGroup.lookStopSpeed;
        float tempEyeTurnPlayTime = EyeGroup.turnStopSpeed;

        // check if we are blending out of a curve, if we aren't...set to instant
        if(GeneralGroup.blendWeightCurve == false) {
            tempHeadPlayTime = 0.001f;
        }
        if(EyeGroup.blendTurnWeightCurve == false) {
            tempEyeTurnPlayTime = 0.001f;
        }
        
        if(muteEvent == false) {

            // check if we have the object and we're not supposed to hold our head position after the event
            if(currentObj && GeneralGroup.holdHeadPosition == false) {
                // stop if loaded
                if(GeneralGroup.turnLeftRight == true) {
                    // Blending to weight 0 fades the clip out over the given time.
                    currentObj.GetComponent<Animation>().Blend(clipName, 0.0f, tempHeadPlayTime);
                    currentObj.GetComponent<Animation>().Blend(clipName2, 0.0f, tempHeadPlayTime);
                }
                if(GeneralGroup.turnUpDown == true) {
                    currentObj.GetComponent<Animation>().Blend(clipName3, 0.0f, tempHeadPlayTime);
                    currentObj.GetComponent<Animation>().Blend(clipName4, 0.0f, tempHeadPlayTime);
                }
                if(GeneralGroup.tiltLeftRight == true) {
                    currentObj.GetComponent<Animation>().Blend(clipName5, 0.0f, tempHeadPlayTime);
                    currentObj.GetComponent<Animation>().Blend(clipName6, 0.0f, tempHeadPlayTime);
                }
            }

            // check if we have the object and we're not supposed to hold our eye turn position after the event
            if(currentObj && EyeGroup.holdEyeTurnPosition == false) {
                if(EyeGroup.turnLeftRight == true) {
                    currentObj.GetComponent<Animation>().Blend(EyeGroup.clipName, 0.0f, tempEyeTurnPlayTime);
                    currentObj.GetComponent<Animation>().Blend(EyeGroup.clipName2, 0.0f, tempEyeTurnPlayTime);
                }
                if(EyeGroup.turnUpDown == true) {
                    currentObj.GetComponent<Animation>().Blend(EyeGroup.clipName3, 0.0f, tempEyeTurnPlayTime);
                    currentObj.GetComponent<Animation>().Blend(EyeGroup.clipName4, 0.0f, tempEyeTurnPlayTime);
                }
            }
        }

        // keep at end of stop for subtitle timing
        base.Stop();
    }

    /// <summary>
    /// Maps a signed curve value onto one clip of the pair and zeroes the other. For example, -0.4
    /// with a global weight of 0.5 sets inClip2 to 0.2 and inClip1 to 0.
    /// </summary>
    private void evaluateCurve(string inClip1, string inClip2, float inWeight, float inGlobalWeight) {
        // each head turn has two clips - one for left, one for right, etc
        // if it's the + end of the curve, evaluate one curve, otherwise, evaluate the other
        if(currentObj.GetComponent<Animation>()[inClip1] == null || currentObj.GetComponent<Animation>()[inClip2] == null) {
            return;
        }
        if(inWeight >= 0.0f) {
            currentObj.GetComponent<Animation>()[inClip1].weight = inWeight * inGlobalWeight;
            currentObj.GetComponent<Animation>()[inClip2].weight = 0.0f;
        } else {
            currentObj.GetComponent<Animation>()[inClip2].weight = (inWeight * -1.0f) * inGlobalWeight;
            currentObj.GetComponent<Animation>()[inClip1].weight = 0.0f;
        }
    }

    /// <summary>
    /// Loads and sets up both clips, then reads the curve at inTime and blends the clip matching
    /// its sign to the curve's magnitude and the other to 0, both over inLookStartStopSpeed.
    /// Example: a value of -0.6 blends inClip2 to 0.6 and inClip1 to 0. The raw curve value is used
    /// here; the global weight only comes in with evaluateCurve.
    /// </summary>
    private void initializeHeadTurnDirection(string inClip1, string inClip2, string inPath, AnimationCurve inCurve, float inTime, float inLookStartStopSpeed, string inLayer) {
        if(!currentObj) {
            return;
        }
        initializeClip(inClip1, inPath);
        initializeClip(inClip2, inPath);

        float tempTime = inCurve.Evaluate(inTime);
        string blendClip;
        string fadeClip;
        if(tempTime >= 0.0f) {
            blendClip = inClip1;
            fadeClip = inClip2;
        } else {
            tempTime *= -1.0f;
            blendClip = inClip2;
            fadeClip = inClip1;
        }

        currentObj.GetComponent<Animation>().Blend(blendClip, tempTime, inLookStartStopSpeed);
        currentObj.GetComponent<Animation>().Blend(fadeClip, 0.0f, inLookStartStopSpeed);
    }

    /// <summary>
    /// Additive mode on layer 60 adds the pose over lower layers, and ClampForever holds the last
    /// frame, so only the weight changes the pose.
    /// </summary>
    private void initializeClip(string inClip, string inPath) {
        if(currentObj && currentObj.GetComponent<Animation>().GetClip(inClip) == null) {
            loadDynamicAnimation(inPath, inClip);
        }
        if(currentObj.GetComponent<Animation>()[inClip] == null) {
            return;
        }
        currentObj.GetComponent<Animation>()[inClip].layer = 60;
        currentObj.GetComponent<Animation>()[inClip].wrapMode = WrapMode.ClampForever;
        currentObj.GetComponent<Animation>()[inClip].blendMode = AnimationBlendMode.Additive;
    }

    // load animation...which in this case is a curve
    private void loadDynamicAnimation(string tempPath, string tempClipName) {
        // The path names a prefab under Resources/Animations whose Animation component holds the
        // clip; an empty path falls back to Generic@ plus the clip name. The clip is added under
        // the same name only if both the prefab and the clip are found; otherwise the caller finds
        // no state.
        GameObject animationClip = null;
        if(tempPath != string.Empty) {
            animationClip = Resources.Load("Animations/" + tempPath) as GameObject;
        } else {
            animationClip = Resources.Load("Animations/Generic@" + tempClipName) as GameObject;
        }
        if(animationClip != null && animationClip.GetComponent<Animation>().GetClip(tempClipName) != null) {
            currentObj.GetComponent<Animation>().AddClip(animationClip.GetComponent<Animation>().GetClip(tempClipName), tempClipName);
        }
    }

    /// <summary>
    /// Returns the field for the given name; None gives null.
    /// </summary>
    public AnimationCurve loadCurve(HeadTurnEventCurvesEnum inList) {
        AnimationCurve outCurve;
        switch(inList) {
            case HeadTurnEventCurvesEnum.turnLeftRightWeightCurve:
                outCurve = GeneralGroup.turnLeftRightWeightCurve;
                break;
            case HeadTurnEventCurvesEnum.turnUpDownWeightCurve:
                outCurve = GeneralGroup.turnUpDownWeightCurve;
                break;
            case HeadTurnEventCurvesEnum.tiltLeftRightWeightCurve:
                outCurve = GeneralGroup.tiltLeftRightWeightCurve;
                break;
            case HeadTurnEventCurvesEnum.eyesTurnLeftRightCurve:
                outCurve = EyeGroup.turnLeftRightWeightCurve;
                break;
            case HeadTurnEventCurvesEnum.eyesTurnUpLeftCurve:
                outCurve = EyeGroup.turnUpDownWeightCurve;
                break;
            default:
                outCurve = null;
                break;
        }
        return outCurve;
    }

    /// <summary>
    /// Stores inCurve in the named field; None leaves every field as it is.
    /// </summary>
    public void copyCurve(HeadTurnEventCurvesEnum inList, AnimationCurve inCurve) {
        switch(inList) {
            case HeadTurnEventCurvesEnum.turnLeftRightWeightCurve:
                GeneralGroup.turnLeftRightWeightCurve = inCurve;
                break;
            case HeadTurnEventCurvesEnum.turnUpDownWeightCurve:
                GeneralGroup.turnUpDownWeightCurve = inCurve;
                break;
            case HeadTurnEventCurvesEnum.tiltLeftRightWeightCurve:
                GeneralGroup.tiltLeftRightWeightCurve = inCurve;
                break;
            case HeadTurnEventCurvesEnum.eyesTurnLeftRightCurve:
                EyeGroup.turnLeftRightWeightCurve = inCurve;
                break;
            case HeadTurnEventCurvesEnum.eyesTurnUpLeftCurve:
                EyeGroup.turnUpDownWeightCurve = inCurve;
                break;
            default:
                break;
        }
    }
}
