using UnityEngine;

/// <summary>
/// Plays one additive head turn or tilt clip on obj for the event's duration. Its weight can follow
/// lookWeightCurve on every frame.
/// </summary>
public class HeadLookEvent : GameEvent {

    public bool muteEvent = false;
    
    public GameObject obj;
    public string objName;

    public float lookWeight = 1.0f;
    public float lookStartSpeed = 0.3f;
    public float lookStopSpeed = 0.3f;

    public bool lookLeft = false;
    public bool lookRight = false;
    public bool lookUp = false;
    public bool lookDown = false;
    public bool tiltRight = false;
    public bool tiltLeft = false;

    public bool useWeightCurve = false;
    public bool blendWeightCurve = false;
    public AnimationCurve lookWeightCurve = null;

    private string clipName = null;
    private float currentTime = 0.0f;
    private float normalizedTime;
    private float totalTime;

    public HeadLookEvent() {}

    public override void Reload() {
        // Keeps objName in step with the assigned object, so GameObject.Find in Play can resolve
        // it again when the reference is lost.
        if(obj && obj.name != objName) {
            objName = obj.name;
        }
    }
   
    public override void Play() {
        // A paused sequence resuming plays its events again: the curve goes on where it was.
        if (isPaused) {
            base.Play();
            return;
        }
        float initialWeight = 0.0f;

        // set the beginning of our weight curve
        currentTime = 0.0f;
        // The whole duration in seconds. For example, 2 s 500 ms gives 2.5.
        totalTime = (float)duration.TotalSeconds;

        // we are using a weight curve and it's blending into it,
        // enter this statement and will evaluate and start curve properly
        // otherwise we just use lookWeight
        if(useWeightCurve == false) {
            initialWeight = lookWeight;
        } else {
            if(blendWeightCurve == true) {
                // Samples the curve where the blend-in ends, e.g. 0.3 / 3.0 = 0.1, so the blend
                // lands on the weight UpdateState takes over from. With a curve but no blend-in,
                // the start weight stays 0 and the curve sets it from the first update.
                normalizedTime = (lookStartSpeed / totalTime);
                initialWeight = lookWeightCurve.Evaluate(normalizedTime);
             }
        }

        if(muteEvent == false) {
            if(obj == null) {
                obj = GameObject.Find(objName);
            }

            // determine clip name based on bools
            if(lookLeft == true) {
                clipName = "Script_TalkHead_HeadTurnLeftLayer2";
            } else if(lookRight == true) {
                clipName = "Script_TalkHead_HeadTurnRightLayer2";
            } else if(lookUp == true) {
                clipName = "Script_TalkHead_HeadTurnUpLayer2";
            } else if(lookDown == true) {
                clipName = "Script_TalkHead_HeadTurnDownLayer2";
            } else if(tiltRight == true) {
                clipName = "Script_TalkHead_HeadTiltRightLayer2";
            } else if(tiltLeft == true) {
                clipName = "Script_TalkHead_HeadTiltLeftLayer2";
            } else {
                clipName = null;
            }

            // if we have a clip to work with, it can continue...
            if(clipName != null) {
                // if clip does not exist, and for some reason the obj is in world, try loading it
                if(obj && obj.GetComponent<Animation>().GetClip(clipName) == null) {
                    loadDynamicAnimation("Generic@Script_TalkHead_HeadTurnTiltLayer2", clipName);
                }

                // once we make sure the obj already has the clip or was able to load it, use the code
                if(obj && obj.GetComponent<Animation>().GetClip(clipName) != null) {
                    // get the animation loaded and actually play
                    obj.GetComponent<Animation>()[clipName].layer = 60;
                    // Additive blending on layer 60 adds the turn on top of the other clips.
                    // ClampForever holds the final pose for as long as the weight is above zero.
                    obj.GetComponent<Animation>()[clipName].wrapMode = WrapMode.ClampForever;
                    obj.GetComponent<Animation>()[clipName].blendMode = AnimationBlendMode.Additive;
                    obj.GetComponent<Animation>().Blend(clipName, initialWeight, lookStartSpeed);
                } else {
                    Debug.LogWarning((obj ? obj.name : objName) + " does not have a" + clipName + " clip loaded");
                }
            }
        }

        // keep at end of play for subtitle timing
        base.Play();
    }

    public override void UpdateState() {
        if(muteEvent == false) {
            if(obj && clipName != null) {
                
                // update our weight curve each update, but only if we arent blending into it
                currentTime += Time.deltaTime;
                normalizedTime = (currentTime/totalTime);

                if(useWeightCurve == true) {
                    // During the blend-in the weight belongs to the Blend started in Play. Setting
                    // it here would cut that fade short.
                    if(blendWeightCurve == true && currentTime < lookStartSpeed) {
                        return;
                    }
                    obj.GetComponent<Animation>()[clipName].weight = lookWeightCurve.Evaluate(normalizedTime);
                }
            }
        }
    }

    public override void Stop() {
        float tempPlayTime = lookStopSpeed;

        // if we are using a weight curve, but testing not blending out of it - reset to instantly blend out
        // otherwise it's set outside this statement as normal 
        if(useWeightCurve == true && blendWeightCurve == false) {
            tempPlayTime = 0.001f;
        }

        if(muteEvent == false) {
            if(obj && clipName != null) {
                // stop if loaded
                obj.GetComponent<Animation>().Blend(clipName, 0.0f, tempPlayTime);
            }
        }

        // at the end so subtitle knows to wait for audio
        base.Stop();
    }

    private void loadDynamicAnimation(string tempPath, string tempClipName) {
        GameObject animationClip = null;
        // An empty path falls back to a per-clip Generic@ resource. The loaded prefab must carry
        // an Animation holding a clip named exactly tempClipName.
        if(tempPath != string.Empty) {
            animationClip = Resources.Load("Animations/" + tempPath) as GameObject;
        } else {
            animationClip = Resources.Load("Animations/Generic@" + tempClipName) as GameObject;
        }
        if(animationClip != null) {
            obj.GetComponent<Animation>().AddClip(animationClip.GetComponent<Animation>().GetClip(tempClipName), tempClipName);
        }
    }
}
