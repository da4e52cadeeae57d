/*
 * Makes an NPC follow targetObject through a NavMeshAgent on the NPCNavMeshController's probe
 * object. Paths are recomputed at most about once per second, and speed rises or falls with
 * distance. Update re-targets the agent when the target is farther than followDistance, and scales
 * speed up beyond speedIncreaseDistance and back down below 90% of it. Each change is gated by a
 * one-second cooldown that Invoke clears. When the game pauses during a follow, the speed is
 * stored and the agent halted, and the next unpaused Update restores both. FollowStop resets the
 * state so the next follow warps the agent back to the character.
 */
using UnityEngine.AI;

using UnityEngine;

[AddComponentMenu("Contoso Games/Character Components/Follow Behavior")]
public class FollowBehavior : MonoBehaviour
{
    /// <summary>
    /// Distance beyond which the path is recomputed. It also sets how quickly the agent reaches
    /// full speed.
    /// </summary>
    public float followDistance = 2.0f;
    public float stoppingDistance = 2.0f;
    public float speedIncreaseDistance = 5.0f;
    public float speedIncreaseIncrement = 1.1f;
    public float speedDecreaseIncrement = 0.9f;
    public float initialSpeed = 1.0f;
    public Transform targetObject;
    public Vector3 distanceVector;
    /// <summary>
    /// Keeps the speed boost from being applied twice before it is removed.
    /// </summary>
    private bool speedIncreased = false;
    public GameObject xaitProbeObj;
    public NavMeshAgent xaitMoveComponent;
    /// <summary>
    /// Speed saved while the game is paused and reapplied on resume.
    /// </summary>
    public float currentVelocity;
    public bool followPaused = false;

    /// <summary>
    /// Cleared after each speed change. CanCheckSpeeds sets it again.
    /// </summary>
    private bool speedCheckAllowed = true;
    /// <summary>
    /// Cleared after each path request. ResetCalculator sets it again one second later.
    /// </summary>
    private bool recalculateAllowed = true;
    /// <summary>
    /// Used as the delay before CanCheckSpeeds when the follower is within stoppingDistance.
    /// </summary>
    public float recalculateInterval = 1.0f;
    /// <summary>
    /// True until the first path request after FollowStop. That request warps the agent and starts
    /// following.
    /// </summary>
    public bool stoppedMoving = true;

    // Use this for initialization
    public void Start()
    {
        // Takes the probe object, its agent and the base speed from the NPC controller when one is
        // present.
        if (this.GetComponent<NPCNavMeshController>() != null)
        {
            xaitProbeObj = this.GetComponent<NPCNavMeshController>().xaitProbeObj;
            xaitMoveComponent = this.GetComponent<NPCNavMeshController>().xaitProbeObj.GetComponent<NavMeshAgent>();
            initialSpeed = this.GetComponent<NPCNavMeshController>().motionGroup1Speed;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (PosGuiLayers.IsNotPaused()) {
            // Fetches the agent again when it is missing, so this needs an NPCNavMeshController on
            // the object.
            if (xaitMoveComponent == null) {
                xaitProbeObj = this.GetComponent<NPCNavMeshController>().xaitProbeObj;
                xaitMoveComponent = this.GetComponent<NPCNavMeshController>().xaitProbeObj.GetComponent<NavMeshAgent>();
                initialSpeed = this.GetComponent<NPCNavMeshController>().motionGroup1Speed;
            }
            if (targetObject == null)
            {
                return;
            }
            // Resumes after a pause with the saved speed and an acceleration of three times that
            // speed, for example speed 2 gives acceleration 6.
            if (followPaused)
            {
                followPaused = false;
                xaitMoveComponent.acceleration = currentVelocity * 3f;
                xaitMoveComponent.speed = currentVelocity;
                recalculateAllowed = false;
                xaitMoveComponent.Resume();
                xaitMoveComponent.SetDestination(targetObject.position);
                GetComponent<PathFromCurveController>().FollowReStart(0.5f);
                Invoke("ResetCalculator", 1.0f);
            }
            else
            {
                // Measured from the probe object, not from the character.
                distanceVector = targetObject.position - xaitProbeObj.transform.position;
                if (distanceVector.magnitude > followDistance && recalculateAllowed)
                {
                    recalculateAllowed = false;
                    if (stoppedMoving)
                    {
                        // Puts the agent back at the character before the first path, so the probe
                        // does not start from a stale spot.
                        xaitMoveComponent.Warp(this.transform.position);
                        xaitMoveComponent.speed = initialSpeed;
                        GetComponent<PathFromCurveController>().FollowStart(0.5f);
                        stoppedMoving = false;
                    }
                    xaitMoveComponent.Resume();
                    xaitMoveComponent.SetDestination(targetObject.position);
                    // Acceleration v²/(2·followDistance) reaches full speed over followDistance.
                    // Speed 1 with followDistance 2 gives 0.25.
                    xaitMoveComponent.acceleration = xaitMoveComponent.speed * xaitMoveComponent.speed / (2f * followDistance);
                    GetComponent<LegAnimator>().enableLegParking = true;
                    Invoke("ResetCalculator", 1.0f);
                }

                if (distanceVector.magnitude > speedIncreaseDistance && !speedIncreased && speedCheckAllowed)
                {
                    speedIncreased = true;
                    // Speed 1 becomes 1.1. The later decrease gives 0.99, so repeated cycles drift
                    // slowly downward.
                    xaitMoveComponent.speed = xaitMoveComponent.speed * speedIncreaseIncrement;
                    xaitMoveComponent.acceleration = xaitMoveComponent.acceleration * speedIncreaseIncrement;
                    speedCheckAllowed = false;
                    Invoke("CanCheckSpeeds", 1.0f);
                }

                // The boost ends only below 4.5 when speedIncreaseDistance is 5, which keeps it
                // from flickering at the boundary.
                if (distanceVector.magnitude < speedIncreaseDistance * 0.9f && speedIncreased && speedCheckAllowed)
                {
                    speedIncreased = false;
                    xaitMoveComponent.speed = xaitMoveComponent.speed * speedDecreaseIncrement;
                    xaitMoveComponent.acceleration = xaitMoveComponent.acceleration * speedDecreaseIncrement;
                    speedCheckAllowed = false;
                    Invoke("CanCheckSpeeds", 1.0f);
                }

                if (distanceVector.magnitude < stoppingDistance && !stoppedMoving)
                {
                    Invoke("CanCheckSpeeds", recalculateInterval);
                }
            }
        } else if (this.GetComponent<PathFromCurveController>().isFollowing)
        {
            // Runs when the game is paused during a follow. It saves the speed, halts the agent
            // and sets followPaused for the resume branch.
            GetComponent<LegAnimator>().enableLegParking = false;
            currentVelocity = xaitMoveComponent.speed;
            xaitMoveComponent.Stop();
            GetComponent<PathFromCurveController>().isWalking = false;
            GetComponent<PathFromCurveController>().isFollowing = false;
            followPaused = true;
        }

    }

    /// <summary>
    /// Resets the boost and stoppedMoving so the next follow begins by warping the agent.
    /// </summary>
    public void FollowStop()
    {
        GetComponent<PathFromCurveController>().FollowStop();
        speedIncreased = false;
        stoppedMoving = true;
    }

    private void CanCheckSpeeds()
    {
        speedCheckAllowed = true;
    }

    private void ResetCalculator()
    {
        recalculateAllowed = true;
    }

    public void LateUpdate()
    {
    }

    /// <summary>
    /// Halts the agent if one is set and clears the walking and following flags.
    /// </summary>
    public void InstantlyStopWalking()
    {
        if (xaitMoveComponent != null) 
        {
            xaitMoveComponent.Stop();
        }        
        gameObject.GetComponent<PathFromCurveController>().isWalking = false;
        gameObject.GetComponent<PathFromCurveController>().isFollowing = false;
    }

    /// <summary>
    /// Copies the agent's present speed into currentVelocity, which the resume after a pause
    /// applies.
    /// </summary>
    public void SetToMaxSpeed()
    {
        currentVelocity = xaitMoveComponent.speed;
    }
}
