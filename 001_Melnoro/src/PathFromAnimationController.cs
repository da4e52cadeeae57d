/*
 * Unless muteEvent is set, each frame advances a clock that loops over the clip's length and maps
 * its normalized position through timeCurve to a clip time. The pose at that time is then sampled
 * onto obj's Animation component. Start resets the clock.
 */
using UnityEngine;

[System.Serializable]
public class PathFromCurveControllerRotation
{
    public float turnAngle;
    public float rotationOffset;
}

public class PathFromAnimationController : MonoBehaviour
{
    public bool muteEvent = false;
    public GameObject obj;
    public AnimationClip clip;
    public AnimationCurve timeCurve;
    public float duration;

    float currentTime;
    float normalizedTime;
    float eyeTurnNormalizedTime;
    float totalTime = 0;





    // Use this for initialization
    public void Start()
    {
        if (muteEvent == false)
        {
            currentTime = 0;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (muteEvent == false)
        {
            currentTime += Time.deltaTime;
            // Wrapping drops the overshoot: with length 2, a time of 2.1 resets to 0.
            if (currentTime > clip.length)
            {
                currentTime = 0;
            }
            normalizedTime = currentTime / clip.length;
            // If timeCurve returns 0.5 at 0.25, the pose shown a quarter of the way through the
            // loop is the clip's halfway point.
            obj.GetComponent<Animation>()[clip.name].time = timeCurve.Evaluate(normalizedTime) * clip.length;
            obj.GetComponent<Animation>()[clip.name].enabled = true;
            obj.GetComponent<Animation>()[clip.name].weight = 1.0f;
            obj.GetComponent<Animation>().Sample();
            // Sample has already applied the pose, and the state is disabled again until the next
            // manual sample.
            obj.GetComponent<Animation>()[clip.name].enabled = false;
        }
    }

    public void Stop()
    {
    }
}
