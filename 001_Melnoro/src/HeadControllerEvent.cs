/*
 * Sequencer event that reconfigures an object's HeadLookControllerAdvanced: it can set the look
 * effect at once or blend it along a curve, set the speed multiplier, pick a look target or the
 * controller's default target, and override angle limits of chosen segments. Play resolves the
 * object, an optional parent to search under and the target, each by stored name or by a
 * PosScript.GlobalContext argument, then applies the settings once. UpdateState, called each frame
 * by the base class while playing, drives the effect blend over the event's duration.
 */
using UnityEngine;

/////// For Using Event Sequencer ///////
/////// Use This Event To Run The HeadControllerAdvanced Script Of An Object ///////
public class HeadControllerEvent : GameEvent
{
    public bool muteEvent;

    public GameObject obj;
    public string objName;
    public argsEnum objArgument;
    /// <summary>
    /// A member other than None names the key, e.g. EventArg2, whose string in
    /// PosScript.GlobalContext replaces the stored name.
    /// </summary>
    public enum argsEnum
    { None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8, EventArg9, EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15 }

    public GameObject parentObj;
    public string parentObjName;
    public argsEnum parentArgument;

    public bool useHeadLookControllerEffect;
    public float headLookControllerEffect;
    public bool blendHeadLookControllerEffect;
    public AnimationCurve headLookControllerEffectBlendCurve;
    /// <summary>
    /// Effect read from the controller when Play starts; the blend runs from this value toward
    /// headLookControllerEffect.
    /// </summary>
    private float startHeadLookControllerEffect;

    public bool useHeadLookControllerSpeedMultiplier;
    public float headLookControllerSpeedMultiplier = 1;

    public GameObject headLookControllerTargetObject;
    public string headLookControllerTargetObjectName;
    public argsEnum headLookControllerTargetObjectArgument;

    public bool useHeadLookDefaulTargetObject;

    public bool useChangeSegmentValues;
    public HeadControllerEventChangeSegmentValues[] changeSegmentValues;

    /// <summary>
    /// Seconds since Play began, summed from frame time rather than taken from the base clock, and
    /// the event duration in seconds; their ratio is fed to the blend curve.
    /// </summary>
    private float currentTime;
    private float normalizedTime;
    private float totalTime;
    int x;

    public override void Reload ()
	{
        if (obj && obj.name != objName)
        {
            objName = obj.name;
        }

        if (parentObj && parentObj.name != parentObjName)
        {
            parentObjName = parentObj.name;
        }

        if (headLookControllerTargetObject && headLookControllerTargetObject.name != headLookControllerTargetObjectName)
        {
            headLookControllerTargetObjectName = headLookControllerTargetObject.name;
        }
    }

    void Start()
    {
        if (!muteEvent)
        {
            if (!obj) { obj = GameObject.Find(objName); }
        }
    }

    public override void Play()
    {
        // A paused sequence resuming plays its events again: the blend goes on where it was.
        if (isPaused)
        {
            base.Play();
            return;
        }
        if (!muteEvent)
        {
            // A fresh Play restarts the blend at time 0.
            currentTime = 0f;
            // The whole duration in seconds, e.g. 2.5 s gives 2.5.
            totalTime = (float)duration.TotalSeconds;

            if (!obj && objArgument.ToString().Equals("None")) { obj = GameObject.Find(objName); }

            if (!objArgument.ToString().Equals("None"))
            {
                objName = PosScript.GlobalContext.Get<string>(objArgument.ToString());
                obj = GameObject.Find(objName);
            }

            // The parent is found by name only when such an object exists, so a name with no match
            // leaves parentObj unset and obj as resolved above.
            if (!parentObj && GameObject.Find(parentObjName) && parentArgument.ToString().Equals("None")) { parentObj = GameObject.Find(parentObjName); }

            if (!parentArgument.ToString().Equals("None"))
            {
                parentObjName = PosScript.GlobalContext.Get<string>(parentArgument.ToString());
                parentObj = GameObject.Find(parentObjName);
            }

            if (parentObj)
            {
                // Searches the whole hierarchy under the parent, the parent itself included, for
                // objName; the last match in that order wins, so a same-named child replaces a
                // scene-wide match.
                foreach (Transform child in parentObj.transform.GetComponentsInChildren<Transform>())
                {
                    if (child.name == objName)
                    {
                        obj = child.gameObject;
                    }
                }
            }

            // A target argument overrides the assigned target; if the looked-up name has no match,
            // the target becomes null and the name fallback below is tried.
            if (!headLookControllerTargetObjectArgument.ToString().Equals("None"))
            {
                headLookControllerTargetObject = GameObject.Find(PosScript.GlobalContext.Get<string>(headLookControllerTargetObjectArgument.ToString()));
            }

            if (obj && obj.GetComponent<HeadLookControllerAdvanced>() != null)
            {
                // Read before any change, so a blended effect starts from the controller's current
                // value.
                startHeadLookControllerEffect = obj.GetComponent<HeadLookControllerAdvanced>().effect;

                // Without blending the effect jumps to the target value now; with blending,
                // UpdateState moves it there over time.
                if (useHeadLookControllerEffect && !blendHeadLookControllerEffect) { obj.GetComponent<HeadLookControllerAdvanced>().effect = headLookControllerEffect; }

                if (useHeadLookControllerSpeedMultiplier) { obj.GetComponent<HeadLookControllerAdvanced>().speedMultiplier = headLookControllerSpeedMultiplier; }

                if (headLookControllerTargetObject)
                {
                    obj.GetComponent<HeadLookControllerAdvanced>().targetObject = headLookControllerTargetObject;
                    obj.GetComponent<HeadLookControllerAdvanced>().setStatusTargeting();
                }
                else if (headLookControllerTargetObjectName != null && GameObject.Find(headLookControllerTargetObjectName))
                {
                    headLookControllerTargetObject = GameObject.Find(headLookControllerTargetObjectName);
                    obj.GetComponent<HeadLookControllerAdvanced>().targetObject = headLookControllerTargetObject;
                    obj.GetComponent<HeadLookControllerAdvanced>().setStatusTargeting();
                }

                // Applied after the target steps, so when set it replaces any target chosen above
                // with the default one and switches the controller to idle.
                if (useHeadLookDefaulTargetObject)
                {
                    obj.GetComponent<HeadLookControllerAdvanced>().targetObject = obj.GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
                    obj.GetComponent<HeadLookControllerAdvanced>().setStatusIdle();
                }
                
                if (useChangeSegmentValues)
                {
                    // Muted entries are skipped; each change either copies the segment's stored
                    // default or takes the entry's value, and segmentIndex must be a valid index
                    // into the controller's segments.
                    for (x = 0; x < changeSegmentValues.Length; x++)
                    {
                        if (!changeSegmentValues[x].mute)
                        {
                            if (changeSegmentValues[x].changeMaxBendingAngle)
                            {
                                if (changeSegmentValues[x].useDefaultBendingValue)
                                {
                                    obj.GetComponent<HeadLookControllerAdvanced>().segments[changeSegmentValues[x].segmentIndex].maxBendingAngle = obj.GetComponent<HeadLookControllerAdvanced>().segments[changeSegmentValues[x].segmentIndex].defaultMaxBendingAngle;
                                }
                                else
                                {
                                    obj.GetComponent<HeadLookControllerAdvanced>().segments[changeSegmentValues[x].segmentIndex].maxBendingAngle = changeSegmentValues[x].maxBendingAngle;
                                }
                            }

                            if (changeSegmentValues[x].changeThresholdAngleDifference)
                            {
                                if (changeSegmentValues[x].useDefaultThresholdAngleDifference)
                                {
                                    obj.GetComponent<HeadLookControllerAdvanced>().segments[changeSegmentValues[x].segmentIndex].thresholdAngleDifference = obj.GetComponent<HeadLookControllerAdvanced>().segments[changeSegmentValues[x].segmentIndex].defaultThresholdAngleDifference;
                                }
                                else
                                {
                                    obj.GetComponent<HeadLookControllerAdvanced>().segments[changeSegmentValues[x].segmentIndex].thresholdAngleDifference = changeSegmentValues[x].thresholdAngleDifference;
                                }
                            }

                            if (changeSegmentValues[x].changeMaxAngleDifference)
                            {
                                if (changeSegmentValues[x].useDefaultMaxAngleDifference)
                                {
                                    obj.GetComponent<HeadLookControllerAdvanced>().segments[changeSegmentValues[x].segmentIndex].maxAngleDifference = obj.GetComponent<HeadLookControllerAdvanced>().segments[changeSegmentValues[x].segmentIndex].defaultMaxAngleDifference;
                                }
                                else
                                {
                                    obj.GetComponent<HeadLookControllerAdvanced>().segments[changeSegmentValues[x].segmentIndex].maxAngleDifference = changeSegmentValues[x].maxAngleDifference;
                                }
                            }
                        }
                    }
                }
            }

            base.Play();
        }
    }

	public override void UpdateState ()
	{
        // Skips states where the event time is zero or negative, such as a scrub back to the
        // start.
        if (!muteEvent && obj && time.TotalMilliseconds > 0)
        {
            currentTime += Time.deltaTime;
            // 0 at Play and 1 once the whole duration has passed; e.g. 1.25 s into a 2.5 s event
            // gives 0.5. It keeps growing past 1, so the curve's shape beyond 1 decides the effect
            // after that.
            normalizedTime = currentTime / totalTime;

            // The blend is start + (target - start) × curve(normalizedTime); e.g. start 0.2,
            // target 1 and a curve value of 0.5 give 0.2 + 0.8 × 0.5 = 0.6.
            if (useHeadLookControllerEffect && blendHeadLookControllerEffect) { obj.GetComponent<HeadLookControllerAdvanced>().effect = startHeadLookControllerEffect + (headLookControllerEffect - startHeadLookControllerEffect) * headLookControllerEffectBlendCurve.Evaluate(normalizedTime); }
        }
    }

    public override void Stop()
    {
        if (!muteEvent)
        {
            if (obj)
            {
            }
        }

        base.Stop();
    }

}

/// <summary>
/// Serializable, so the inspector can edit an array of these per event; each entry picks one
/// segment and, per angle, whether to change it and whether to use the segment's default instead of
/// the given value.
/// </summary>
[System.Serializable]
public class HeadControllerEventChangeSegmentValues
{
    public bool mute;

    public int segmentIndex;
    public bool changeMaxBendingAngle;
    public float maxBendingAngle = 80f;
    public bool useDefaultBendingValue;
    public bool changeThresholdAngleDifference;
    public float thresholdAngleDifference;
    public bool useDefaultThresholdAngleDifference;
    public bool changeMaxAngleDifference;
    public float maxAngleDifference = 30;
    public bool useDefaultMaxAngleDifference;
}
