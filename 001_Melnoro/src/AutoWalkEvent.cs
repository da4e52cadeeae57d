/*
 * Walks a character to a marker object as one step of a parent Sequence, pausing that Sequence
 * during the walk and playing it again on arrival. Play finds the character and marker from
 * inspector references, object names or string values in PosScript.GlobalContext, picks a
 * NavMeshAgent, hands the walk to the character's controller, schedules StuckTeleporter after
 * timeoutDuration and pauses the Sequence. UpdateState measures the remaining distance and plays
 * the Sequence again once the character is within teleportDistance or the walk was interrupted.
 * Stop cancels the timeout, restores walking speed and may snap the character onto the marker. The
 * flags walkStarted, done, sequenceUnpaused and walkInterrupted carry state from Play through
 * UpdateState to Stop.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
  
public class AutoWalkEvent : GameEvent
{
	public bool muteEvent = false; // If muted, the event does not walk the character
    public bool useMarkerVariable = false; // Use the destination found in the global variable AutoWalkMarker

    public GameObject obj;
    public string objName;
    /// <summary>
    /// Seconds after a walk begins in Play before StuckTeleporter runs.
    /// </summary>
    public float timeoutDuration = 10.0f;
    /// <summary>
    /// When not None, the value's name is the GlobalContext key whose string replaces objName in
    /// Play.
    /// </summary>
    public argsEnum objArgument;

    public GameObject destination;    
    public string destinationName;
    public bool matchRotationOfDestination = true;
    /// <summary>
    /// When not None, the value's name is a GlobalContext key holding the marker's object name. It
    /// is applied after useMarkerVariable, so it wins when both are set.
    /// </summary>
    public argsEnum destinationMarkerArgument;



    /// <summary>
    /// Set only when Play begins a walk and cleared in Stop. StuckTeleporter moves the character
    /// only while this is true.
    /// </summary>
    private bool walkStarted = false;
    /// <summary>
    /// When true, the timeout leaves the character where it is and stops the whole Sequence if the
    /// walk is not done.
    /// </summary>
    public bool ignoreTimeout = false;
    /// <summary>
    /// While true, a walk uses agent speed 3 and MotionGroup2, and Stop sets them back to 2 and
    /// MotionGroup1.
    /// </summary>
    public bool running = false;

    /// <summary>
    /// In Stop, copies the marker rotation at once instead of pausing the Sequence for a second
    /// while the controller's endWalkEvent turns the character.
    /// </summary>
    public bool immediateRotate = false;
    public bool preview = false;
    /// <summary>
    /// Set in UpdateState on arrival. Stop snaps the character onto the marker only when this is
    /// true.
    /// </summary>
    bool done = false;
    /// <summary>
    /// Makes sure UpdateState plays the Sequence only once per walk. It also blocks Play until Stop
    /// clears it.
    /// </summary>
    bool sequenceUnpaused = false;

    public float distanceToDestination;
    private float destinationYCoordinate = 0f;


   	/// <summary>
   	/// Arrival radius used by UpdateState. Start overwrites the inspector value with 0.15 unless
   	/// the event is muted.
   	/// </summary>
   	public float teleportDistance = 0.3f;

    /// <summary>
    /// For player or NPC controllers this is the agent on the controller's xaitProbeObj; otherwise
    /// it is the agent on obj itself.
    /// </summary>
    private NavMeshAgent xaitMoveComponent;
    /// <summary>
    /// Copied from PathFromCurveController.walkInterupted in UpdateState. While it is true, Play
    /// starts no walk; Stop clears it.
    /// </summary>
    private bool walkInterrupted = false;
    
    /// <summary>
    /// Each non-None value's name, such as "EventArg3", is used as a GlobalContext key.
    /// </summary>
    public enum argsEnum {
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

    /// <summary>
    /// Copies the names of assigned objects into objName and destinationName, so Start and Play can
    /// find them again with GameObject.Find.
    /// </summary>
    public override void Reload()
    {
        if (obj && obj.name != null && obj.name != objName)
        {
            objName = obj.name;
        }
        if (destination && destination.name != null && destination.name != destinationName)
        {
            destinationName = destination.name;
        }
    }


    /// <summary>
    /// Fills in only the references that are missing, by name, and does nothing when muted.
    /// </summary>
    public void Start()
    {
		if (!muteEvent) 
        {
			teleportDistance = 0.15f;
	        if (obj == null && GameObject.Find(objName) != null)
	        {
	            obj = GameObject.Find(objName);
	        }

	        if (destination == null && GameObject.Find(destinationName) != null)
	        {
	            destination = GameObject.Find(destinationName);
	        }
		}
    }

    private Vector3 targetPosition;
    public override void Play()
    {
		if (!muteEvent && !walkInterrupted && !sequenceUnpaused)
        {
            Debug.Log("Playing sequence");
            walkInterrupted = false;
            if (useMarkerVariable)
            {
                // The marker name stored under the global AutoWalkMarker key selects the
                // destination. An argument below can still replace it.
                destination = GameObject.Find(PosScript.GlobalContext.Get<string>("AutoWalkMarker"));
            }
            if (!destinationMarkerArgument.ToString().Equals("None"))
            {
                destination = GameObject.Find(PosScript.GlobalContext.Get<string>(destinationMarkerArgument.ToString()));
            }
            if (!objArgument.ToString().Equals("None")) {
                objName = PosScript.GlobalContext.Get<string>(objArgument.ToString());
            }

            // obj is always looked up again by name, so an inspector reference is replaced. If
            // nothing matches, the player object is used.
            obj = GameObject.Find(objName);
            if (obj == null) {
                obj = PosGuiLayers.FindPlayer();
            }
            // Falls back to destinationName only when neither the marker variable nor the argument
            // found an object.
            if (!destination)
            {
                destination = GameObject.Find(destinationName);
            }
            distanceToDestination = Vector3.Distance(obj.transform.position, destination.transform.position);
            
            // An object already standing on the marker does not walk and does not pause the sequence.
            if (distanceToDestination > 0.1f)
            {
                Debug.Log("Beginning autowalk for " + objName + " in sequence " + gameObject.transform.parent.name);
                // The player takes its agent from ClickCharacterNavMeshController's probe object,
                // and NPCs take theirs from NPCNavMeshController's. Either falls back to an agent
                // on obj itself.
                if (obj.tag == "Player")
                {
                    if (obj.GetComponent<ClickCharacterNavMeshController>())
                    {
                        xaitMoveComponent = obj.GetComponent<ClickCharacterNavMeshController>().xaitProbeObj.GetComponent<NavMeshAgent>();
                    } else if (obj.GetComponent<NavMeshAgent>())
                    {
                        xaitMoveComponent = obj.GetComponent<NavMeshAgent>();
                    }
                }
                else if (obj.GetComponent<NPCNavMeshController>())
                {
                    xaitMoveComponent = obj.GetComponent<NPCNavMeshController>().xaitProbeObj.GetComponent<NavMeshAgent>();
                } else if (obj.GetComponent<NavMeshAgent>())
                {
                    xaitMoveComponent = obj.GetComponent<NavMeshAgent>();
                }                
                if (running && xaitMoveComponent != null) 
                {
                    xaitMoveComponent.speed = 3;
                    obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup2";
                }

                // Clears any earlier interruption so UpdateState does not treat this walk as
                // interrupted straight away.
                obj.GetComponent<PathFromCurveController>().walkInterupted = false;
                // Blends over 0.5 s into the current locomotion group, which is MotionGroup2 when
                // running was applied above.
                obj.GetComponent<Animation>().CrossFade(obj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
                if (obj.tag == "Player")
                {
                    if (obj.GetComponent<ClickCharacterNavMeshController>() != null) 
                    {
                        // Ends the controller's running coroutines before the new walk. The agent
                        // is halted first when distanceChanged is non-zero.
                        obj.GetComponent<ClickCharacterNavMeshController>().StopAllCoroutines();
                        if (obj.GetComponent<ClickCharacterNavMeshController>().distanceChanged != 0f)
                        {
                            xaitMoveComponent.Stop();
                        }
                        // A character with its own NavMeshAgent gets a position-only walk.
                        // Otherwise the curve path is used, with isAutowalk set and the marker's
                        // rotation passed when matchRotationOfDestination is true.
                        if (obj.GetComponent<NavMeshAgent>())
                        {
                            obj.GetComponent<ClickCharacterNavMeshController>().startWalkEvent(destination.transform.position);
                        } else
                        {
                            obj.GetComponent<PathFromCurveController>().isAutowalk = true;
                            if (matchRotationOfDestination)
                            {
                                obj.GetComponent<ClickCharacterNavMeshController>().startWalkEvent(destination.transform.position, destination.transform.eulerAngles);
                            }
                            else
                            {
                                obj.GetComponent<ClickCharacterNavMeshController>().startWalkEvent(destination.transform.position);
                            }
                        }
                    }
                }
                else if (obj.GetComponent<NPCNavMeshController>() != null)
                {
                    // NPCs follow the same choice as the player, without setting isAutowalk.
                    obj.GetComponent<NPCNavMeshController>().StopAllCoroutines();
                    if (obj.GetComponent<NavMeshAgent>()) {
                        obj.GetComponent<NPCNavMeshController>().startWalkEvent(destination.transform.position);
                    }
                    else if (matchRotationOfDestination)
                    {
                        obj.GetComponent<NPCNavMeshController>().startWalkEvent(destination.transform.position, destination.transform.eulerAngles);
                    }
                    else
                    {
                        obj.GetComponent<NPCNavMeshController>().startWalkEvent(destination.transform.position);
                    }
                }
                done = false;
                sequenceUnpaused = false;
                walkStarted = true;
                // Arms the timeout. Stop cancels it if the event ends first.
                Invoke("StuckTeleporter", timeoutDuration);
                // Holds the Sequence here until UpdateState sees the character arrive.
                transform.parent.GetComponent<Sequence>().Pause();
            }
        }
        // Runs in every case, including when muted or when the character already stands within 0.1
        // of the marker.
        base.Play();
    }

    public override void UpdateState()
    {
		if (!muteEvent) 
        {
            if (obj != null && destination != null)
            {
                distanceToDestination = Vector3.Distance(obj.transform.position, destination.transform.position);
            }
            // Latches the interruption so it survives after the controller clears its own flag.
            if (obj.GetComponent<PathFromCurveController>().walkInterupted)
            {
                walkInterrupted = true;
            }
            // If the object is close enough to the destination, unpause the sequence.
            if ((!done && distanceToDestination < teleportDistance) || walkInterrupted)
            {
                // A character with its own agent counts as arrived at once. One on a curve path
                // counts only after isWalking turns false. With teleportDistance 0.15, a distance
                // of 0.12 enters this block and 0.2 does not.
                if (obj.GetComponent<NavMeshAgent>())
                {
                    done = true;
                }
                else if (obj.GetComponent<PathFromCurveController>() && !obj.GetComponent<PathFromCurveController>().isWalking)
                {
                    done = true;
                }
                if (!sequenceUnpaused && done)
                {
                    sequenceUnpaused = true;
                    if (obj.GetComponent<PathFromCurveController>()) {
                        obj.GetComponent<PathFromCurveController>().walkInterupted = false;
                    }
                    Debug.Log("Unpausing sequence");
                    Debug.Log("IsWalking is set to : " + !obj.GetComponent<PathFromCurveController>().isWalking + " and done is : " + done);
                    transform.parent.GetComponent<Sequence>().Play();
                }
            }
        }
    }

    /// <summary>
    /// Runs timeoutDuration seconds after Play started a walk.
    /// </summary>
    private void StuckTeleporter() {
        Debug.Log("StuckInTeleporter Started.  WalkStarted is : " + walkStarted + " and ignoreTimeOut is : " + ignoreTimeout);
        if (walkStarted && !ignoreTimeout) {
            xaitMoveComponent.Stop();
            if (obj.GetComponent<PathFromCurveController>()) {
                obj.GetComponent<PathFromCurveController>().WalkStop(true);
            } else {
                // Without a curve controller, the character is placed directly on the marker.
                obj.transform.position = destination.transform.position;
            }
        }
        // Marking the Sequence as unpaused keeps UpdateState from playing it again after this
        // Stop.
        if (!done && ignoreTimeout) {
            sequenceUnpaused = true;
            transform.parent.GetComponent<Sequence>().Stop();
        }
    }

    public override void Stop()
    {
        Debug.Log("Stopping sequence");
        if (!muteEvent)
        {
            // Stops a pending timeout from firing after the event has ended.
            CancelInvoke("StuckTeleporter");
            walkStarted = false;
            sequenceUnpaused = false;
            Debug.Log("walkInterrupted is " + walkInterrupted);
            if (!walkInterrupted) {
                Debug.Log("Stopping autowalk for " + objName + " in sequence " + gameObject.transform.parent.name);
                if (!useMarkerVariable)
                {
                    if (obj.GetComponent<PathFromCurveController>().walkInterupted) {
                        Debug.Log("Stopping autowalk for " + objName + " in sequence " + gameObject.transform.parent.name);
                    }
                    // Re-resolves the marker by name, unless an event argument chose it in Play.
                    if (destinationMarkerArgument.ToString().Equals("None"))
                        destination = GameObject.Find(destinationName);
                }
                if (!destination)
                {
                    Debug.LogWarning("The AutoWalk in sequence: " + transform.parent.name + " has no destination");
                }
                else
                {
                    // Halts the agent and, when running was used, returns speed and locomotion
                    // group to their walking values.
                    if (xaitMoveComponent != null)
                    {
                        xaitMoveComponent.Stop();
                    }
                    if (running) {
                        if (xaitMoveComponent != null) {
                            xaitMoveComponent.speed = 2;
                        }
                        obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup1";
                    }
                }
                // The snap runs only for a character with its own agent that UpdateState marked
                // done.
                if (obj.GetComponent<NavMeshAgent>() && done && destination)
                {
                    distanceToDestination = Vector3.Distance(obj.transform.position, destination.transform.position);
                    // Beyond 0.1, the character is placed on the marker with its rotation, and the
                    // LegAnimator is disabled around the jump and enabled again after it.
                    if (distanceToDestination > 0.1f && (obj && destination))
                    {
                        if (obj.GetComponent<LegAnimator>() != null)
                        {
                            obj.GetComponent<LegAnimator>().enabled = false;
                        }
                        obj.transform.position = destination.transform.position;
                        xaitMoveComponent.Stop();
                        obj.transform.rotation = destination.transform.rotation;
                        if (obj.GetComponent<LegAnimator>() != null)
                        {
                            obj.GetComponent<LegAnimator>().enabled = true;
                        }
                    }
                    // The height always matches the marker's, even when the character stood within
                    // 0.1 of it.
                    obj.transform.position = new Vector3(obj.transform.position.x, destination.transform.position.y, obj.transform.position.z);           
                    // Pauses the Sequence for one second while the controller's endWalkEvent turns
                    // the character toward the marker. ResumeSequence then continues it.
                    if (matchRotationOfDestination && !immediateRotate)
                    {
                        transform.parent.GetComponent<Sequence>().Pause();
                        Invoke("ResumeSequence", 1f);
                        if (obj.tag == "Player")
                        {
                            if (obj.GetComponent<ClickCharacterNavMeshController>() != null)
                            {
                                obj.GetComponent<ClickCharacterNavMeshController>().endWalkEvent(destination);
                            }
                        }
                        else if (obj.GetComponent<NPCNavMeshController>() != null)
                        {
                            obj.GetComponent<NPCNavMeshController>().endWalkEvent(destination);
                        }
                    } else if (immediateRotate && (obj && destination))
                    {
                        obj.transform.rotation = destination.transform.rotation;
                    }
                }
            }
            walkInterrupted = false;
        }
        base.Stop();
    }

    /// <summary>
    /// Plays the Sequence only if nothing stopped it during the one-second wait, for example
    /// StuckTeleporter's Stop.
    /// </summary>
    public void ResumeSequence()
    {
        if (!transform.parent.GetComponent<Sequence>().isStopped)
        {
 		    transform.parent.GetComponent<Sequence>().Play();
        }
    }
}
