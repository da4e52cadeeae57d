/*
 * Moves a character to a destination object during a sequence. Play finds the walker and the
 * destination from direct references, stored names or global context arguments, then hands the
 * target position to the player or NPC navigation controller. Stop settles the end state: it may
 * teleport, then stops the agent, may pause the sequence for a second while the controller aligns,
 * and restores walk speed. Reload and Start keep the stored names and references in step, so a
 * missing reference can be found again by name. Stop relies on obj, destination and
 * xaitMoveComponent as Play left them.
 */
using UnityEngine;

public class WalkEvent : GameEvent {
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public argsEnum objArgument = argsEnum.None;
	public GameObject destination;
	public string destinationName;
	public argsEnum destinationArgument = argsEnum.None;
	public bool teleport = true;
	public bool running = false;
	public bool matchRotationOfDestination = true;
	public bool stopAtEndOfEvent = true;
	public float threshold;
	/// <summary>
	/// NavMeshAgent of obj, fetched in Play and reused in Stop; it stays null if Play never ran, if
	/// the event was muted, or if obj has no agent.
	/// </summary>
	private UnityEngine.AI.NavMeshAgent xaitMoveComponent;
	private float distanceToDestination;
	private bool teleportFlag;
	public bool preview;
	
	/// <summary>
	/// Each non-None value is used by its name as a key into PosScript.GlobalContext, so renaming a
	/// member changes the key that is looked up.
	/// </summary>
	public enum argsEnum {None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8, EventArg9, EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15};
	
	public override void Reload()
	{
		// Copies current object names into the stored name fields so that a lost reference can
		// later be found again with GameObject.Find.
		if (obj && obj.name != null && obj.name != objName) {
			objName = obj.name;
		}
		
		if (destination && destination.name != null && destination.name != destinationName) {
			destinationName = destination.name;
		}
	}
	
	//EVENT TO LOAD BEFORE STARTING THE SEQUENCE TO VALIDATE OBJ GAMEOBJECT
	public void Start ()
	{
		if (!muteEvent) {
			// Only fills empty references; a name that matches no object leaves the field unset
			// for Play to retry.
			if (!obj && GameObject.Find(objName) != null) {
				obj = GameObject.Find(objName);
			}

			if (!destination && GameObject.Find(destinationName) != null) {
				destination = GameObject.Find(destinationName);	
			}
		}
	}

	//START function which is called at the beginning of the Game Event
	public override void Play()
	{
		if (!muteEvent) {
			if (!obj && objArgument.ToString().Equals("None"))
				obj = GameObject.Find(objName);
			
			// An argument other than None overrides any assigned obj: the context string stored
			// under the argument's name becomes the object name to look up.
			if (!objArgument.ToString().Equals("None")) {
				objName = PosScript.GlobalContext.Get<string>(objArgument.ToString());
				obj = GameObject.Find(objName);
			}

			if (!obj) {
				// Example: a name of "HeroWithLocomotion" is first tried as "Hero", and the full
				// name is tried only if that finds nothing.
				if (objName!=null && objName.EndsWith("WithLocomotion")) {
					obj = GameObject.Find(objName.Replace("WithLocomotion",string.Empty));
				}
				if (!obj) {
					obj = GameObject.Find(objName);
				}
			}

			// Last fallback is the player object, so the later component lookups run on the player
			// when no name matched.
			if (obj == null) {
				obj = PosGuiLayers.FindPlayer();
			}
		
			xaitMoveComponent = obj.GetComponent<UnityEngine.AI.NavMeshAgent>();
			
			if (!destination && destinationArgument.ToString().Equals("None"))
				destination = GameObject.Find(destinationName);
			// As with obj, an argument replaces any assigned destination; if the context name
			// finds nothing, destination is null and no walk is requested.
			if (!destinationArgument.ToString().Equals("None"))
				destination = GameObject.Find(PosScript.GlobalContext.Get<string>(destinationArgument.ToString()));


			if (obj && destination) {
				//WALK SPEED
				if (running && xaitMoveComponent != null) {
					xaitMoveComponent.speed = 3.0f;				
					obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup2";
				}
				
				
				//PLAY WALK ANIMATION
				obj.GetComponent<Animation>().CrossFade(obj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
				
				// Recomputed in Stop before it is read there.
				distanceToDestination = Vector3.Distance(obj.transform.position, destination.transform.position);
				
				//REQUEST WALKING TO DESTINATION
				if (obj.tag == "Player") {

					if (obj.GetComponent<ClickCharacterNavMeshController>() != null) {
						
						//Start Walk path from controller
                        obj.GetComponent<ClickCharacterNavMeshController>().StopAllCoroutines();

						// When obj carries an XaitMoveComponent, the destination rotation is never
						// passed, even if matchRotationOfDestination is set.
						if (obj.GetComponent<XaitMoveComponent>()) {
							obj.GetComponent<ClickCharacterNavMeshController>().startWalkEvent(destination.transform.position);

                            
						}else if (matchRotationOfDestination) {
							obj.GetComponent<ClickCharacterNavMeshController>().startWalkEvent(destination.transform.position, destination.transform.eulerAngles);
						}else {
							obj.GetComponent<ClickCharacterNavMeshController>().startWalkEvent(destination.transform.position);
						}
					}
				}else {
					if (obj.GetComponent<NPCNavMeshController>() != null) {

                        //Start Walk path from controller
                        obj.GetComponent<NPCNavMeshController>().StopAllCoroutines();


						if (obj.GetComponent<XaitMoveComponent>()) {
							obj.GetComponent<NPCNavMeshController>().startWalkEvent(destination.transform.position);
							
							
						}else if (matchRotationOfDestination) {
							obj.GetComponent<NPCNavMeshController>().startWalkEvent(destination.transform.position, destination.transform.eulerAngles);
						}else {
							obj.GetComponent<NPCNavMeshController>().startWalkEvent(destination.transform.position);
						}
					}					
				}
			}
		}
		
		// Runs whether or not the event is muted or the objects were found.
		base.Play();
	}
	
	//STOP FUNCTION called when event is stopped, usually at the end of a Game Event
	public override void Stop()
	{

		if (!muteEvent && destination) {//STARTS ON EVENT STOP
			if (obj) {
				if (!destination && destinationName != string.Empty) {
					Debug.LogWarning("The destination marker " + destinationName + " for sequence " + transform.parent.name + " does not exist.");
				}else if (obj.GetComponent<XaitMoveComponent>()) {
					//Correct height of the object to correct target before teleporting -- THIS IS NEEDED TO CORRECTLY TELEPORT
					obj.transform.position = new Vector3(obj.transform.position.x, destination.transform.position.y, obj.transform.position.z);

					
					// Height was just set to the destination's, so this distance covers only the
					// horizontal offset; teleporting happens only beyond 0.1 units.
					distanceToDestination = Vector3.Distance(obj.transform.position, destination.transform.position);
					
					if(teleport && distanceToDestination > 0.1f) {
						
						// The leg animator is turned off around the position jump and back on
						// after it.
						if (obj.GetComponent<LegAnimator>() != null) {
							obj.GetComponent<LegAnimator>().enabled = false;
						}
						 
						obj.transform.position = destination.transform.position;
						
						if (obj.GetComponent<LegAnimator>() != null) {
							obj.GetComponent<LegAnimator>().enabled = true;
						}
					}
					
					//Stop Waking Animation
					xaitMoveComponent.Stop();
					
				   if (matchRotationOfDestination && matchRotationOfDestination) {
						//pause Sequence and give 1 second to adjust to the position, and call function ResumeSequence
						transform.parent.GetComponent<Sequence>().Pause();
						// Invoke finds ResumeSequence by its name, so renaming that method stops
						// the sequence from resuming after the one-second pause.
						Invoke("ResumeSequence", 1.0f);
						
						if (obj.tag == "Player") {
							//Set it to the player controller again to continue player controll
							obj.GetComponent<ClickCharacterNavMeshController>().endWalkEvent(destination);
						}else {
							//Set it to the player controller again to continue player controll
							obj.GetComponent<NPCNavMeshController>().endWalkEvent(destination);
						}
					}
					
				}else if(stopAtEndOfEvent) {
					// teleportFlag is false only when position and rotation both differ from the
					// destination; if either already matches, the teleport setting is passed on.
					if ((obj.transform.position != destination.transform.position) && (obj.transform.rotation != destination.transform.rotation)) {
						teleportFlag = false;
					}else {
						teleportFlag = teleport;
					}
					
					// On this branch obj must carry a PathFromCurveController.
					obj.GetComponent<PathFromCurveController>().WalkStop(teleportFlag);
					
					if (obj.tag == "Player") {
						if (obj.GetComponent<ClickCharacterNavMeshController>() != null) {
							obj.GetComponent<ClickCharacterNavMeshController>().StopAllCoroutines();
							obj.GetComponent<ClickCharacterNavMeshController>().xaitMoveComponent.Stop();
						}
					} else {
							if (obj.GetComponent<NPCNavMeshController>() != null) {
							obj.GetComponent<NPCNavMeshController>().StopAllCoroutines();
							obj.GetComponent<NPCNavMeshController>().xaitMoveComponent.Stop();
						}
					}

				}
				
				//WALK SPEED
				if (running) {
					if (xaitMoveComponent != null)
						xaitMoveComponent.speed = 2.0f;
					obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup1";
				}
			 }else {
				// Reached when obj is missing at stop time.
				Debug.LogWarning("There is no object assigned to walk event " + gameObject.name + " in sequence " + transform.parent.name);
			}
		}
		
		base.Stop();
	}
	
	public void ResumeSequence() {
		// A sequence that was stopped during the pause is not restarted.
		if (!transform.parent.GetComponent<Sequence>().isStopped) {
			transform.parent.GetComponent<Sequence>().Play();
		}
	}
}
