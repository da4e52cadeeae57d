/*
 * Drives an NPC's walking by pairing it with NavMeshAgent "probe" objects that plan paths, while a
 * PathFromCurveController on the same object plays the resulting curves back. Start finds or
 * spawns the probes and, if enabled, a shared WalkManager whose turn curve it copies. A walk
 * begins with startWalkEvent, which restarts the PrepareToWalk coroutine: it waits out any stop in
 * progress, builds a path with GeneratePath, aims the head at the destination, turns the body on
 * the spot along turnCurve, and partway through hands off to StartWalking or
 * StartChangingDirection. endWalkEvent separately eases the final facing toward a destination
 * object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using System;

[AddComponentMenu("Contoso Games/Locomotion/NPC Controller")]
public class NPCNavMeshController : MonoBehaviour
{
    public GameObject characterGroupObj;
    /// <summary>
    /// Agent on the path probe; Start sets its acceleration, radius and speed, Update sets its
    /// avoidance and stopping distance, and StartWalking reads its speed as the walk speed.
    /// </summary>
    public NavMeshAgent xaitMoveComponent = null;
    public GameObject xaitProbeObj = null;

    /// <summary>
    /// Agent on the magenta click probe; GeneratePath only warps it to the (possibly snapped) start
    /// point.
    /// </summary>
    public NavMeshAgent clickXaitMoveComponent = null;
    public GameObject clickXaitProbeObj = null;
    public bool allowClickingOutsideWalkingArea = false;
    public bool clickLocationValid = false;
    public bool allowAutowalkOutsideWalkingArea = true;
  
    /// <summary>
    /// When true, Update draws the agent's current path corners as red debug lines every frame.
    /// </summary>
    public bool pathShow = false;

    public NavMeshPathStatus pathErrorCode;
    public NavMeshPathStatus clickPathErrorCode;
    public int pathRetryCounter = 0;

	/// <summary>
	/// Read every Update: true selects high-quality obstacle avoidance on the path agent, false
	/// turns avoidance off.
	/// </summary>
	public bool enableXAITCollision;

	/// <summary>
	/// Applied once in Start, after the probe is found or created.
	/// </summary>
	public bool useCustomXaitProbeRadius;
	public float customXaitProbeRadius = .2f;

	/// <summary>
	/// While true, Update overwrites the agent's stoppingDistance every frame.
	/// </summary>
	public bool useCustomStoppingDistance;
	public float customStoppingDistance;

	/// <summary>
	/// Marker named after the NPC with "_WalkTargetMarker", placed above the walk destination and
	/// handed to the head controller as its target.
	/// </summary>
	private GameObject headTargetObject;
	private Vector3 headTargetPosition;

	public GameObject walkManagerObj;
	/// <summary>
	/// When true, Start finds or spawns an object named "WalkManager" and replaces the default
	/// linear turnCurve with its curve.
	/// </summary>
	public bool useWalkManagerSettings = true;
	public Vector3 target;
	/// <summary>
	/// Set when the turn point is effectively on top of the NPC or the new path lasts under 0.5;
	/// then the walk hands off on the first turn step and walks at 0.25 speed.
	/// </summary>
	private bool targetDistanceTooClose;
	/// <summary>
	/// Distances to the turn look-at point at or below this count as no distance, so no heading can
	/// be taken from it.
	/// </summary>
	private float targetDistanceThreshold = .0001f;
	/// <summary>
	/// Yaw values below are Euler degrees in 0..360, as returned by transform.eulerAngles.
	/// </summary>
	public Vector3 turnStartRotation;
	public Vector3 turnEndRotation;
	/// <summary>
	/// Placed at the NPC and pointed with LookAt at the next point, so its Euler angles give the
	/// goal heading; turnEndTarget2 holds that point.
	/// </summary>
	public GameObject turnEndTarget;
	public GameObject turnEndTarget2;
	public Vector3 tempTurnRotation;
	/// <summary>
	/// Either 0, 360 or -360; added to the end yaw in legacy turns so interpolation goes the short
	/// way round.
	/// </summary>
	public float finalRotationOffset;
	/// <summary>
	/// Signed degrees for the non-legacy turn; its size also sets totalTime.
	/// </summary>
	public float turnAngle;
	/// <summary>
	/// Seconds of turn per 180 degrees when standing; tripled while walking.
	/// </summary>
	public float turnSpeedMultiplier = 1.0f;

	Quaternion initialRotation; 
    /// <summary>
    /// Maps normalized turn time (0..1) to the fraction of the turn completed.
    /// </summary>
    public AnimationCurve turnCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	/// <summary>
	/// Makes the handoff to walking happen once per prepared turn.
	/// </summary>
	public bool walkingTriggered;
	/// <summary>
	/// True when the head controller is absent or its currentDir is zero, selecting the
	/// shortest-way turn math.
	/// </summary>
	public bool legacyTurn;

	/// <summary>
	/// currentTime accumulates deltaTime during a turn; normalizedTime is currentTime divided by
	/// totalTime.
	/// </summary>
	public float currentTime;
	public float previousTime;
	public float normalizedTime;
	public float rotationNormalizedTime;

    private float turnTime;

	/// <summary>
	/// State shared between endWalkEvent, which fills these, and FinalNavRotation, which consumes
	/// them.
	/// </summary>
	private float finalStartingRotation;
	private float finalDesiredRotation;
	private float finalRotationDifference;
    private float finalRotationMultiplier = 1.0f;
    /// <summary>
    /// Remaining angle in degrees during FinalNavRotation; the turn ends once it drops to 0.5.
    /// </summary>
    private float rotationSlower = 30.0f;
    /// <summary>
    /// Seconds between FinalNavRotation steps, also used as the step's scale factor.
    /// </summary>
    private float timeStep = .03f;


    private float distanceToTarget;

    public float walkSpeed = 1.0f;
    /// <summary>
    /// Recomputed per turn in PrepareToWalk from turnAngle.
    /// </summary>
    public float totalTime = 5.0f;
    public float rotationTimeOffset = .1f;

    public float motionGroup1Speed = 1.0f;
    public float motionGroup2Speed = 1.5f;
        
    void Awake()
    {
    }

	// Use this for initialization
	void Start()
    {
		// Reuses a probe already named for this NPC; otherwise loads the NPC probe prefab, falling
		// back to the standard one.
		if( GameObject.Find(name + "_XAITProbe"))
            xaitProbeObj = GameObject.Find(name + "_XAITProbe");
		else
		{
            UnityEngine.Object xaitProbeModel = Resources.Load("DynamicLoad/Tools/XAITProbeNPC");
            //Check if the NPC probe exists
		    if(xaitProbeModel == null)
            {
                Debug.Log( "XAIT Probe NPC does not exist, attempting to load the standard probe" );
                //if it doesn't exist, revert to the pc probe
                xaitProbeModel = Resources.Load("DynamicLoad/Tools/XAITProbe");
            }

            // Spawned at the NPC's position and rotation so it starts where the NPC stands.
            xaitProbeObj = Instantiate(
                xaitProbeModel,
                transform.position,
                transform.rotation ) as GameObject;

            if( xaitProbeObj != null )
                Debug.Log( "xait probe instantiated" );
        } 

		if( xaitProbeObj)
		{
			xaitMoveComponent = xaitProbeObj.GetComponent<NavMeshAgent>();
			xaitMoveComponent.acceleration = 10.0f;
			if(useCustomXaitProbeRadius)
			    xaitMoveComponent.radius = customXaitProbeRadius;
			
            // Gives the probe's curve generator a reference to this NPC when the probe carries
            // one.
            if( xaitProbeObj.GetComponent<PathFromCurveXAITCurveGenerator>() != null )
			    xaitProbeObj.GetComponent<PathFromCurveXAITCurveGenerator>().obj = this.transform.gameObject;
			
			// Renaming lets later Find calls by this name reuse the probe; parenting to the NPC's
			// parent makes it a sibling, so it does not move with the NPC.
			xaitProbeObj.transform.name = name + "_XAITProbe";
			xaitProbeObj.transform.parent = transform.parent;
		}

		// Click probe has no fallback prefab; if loading fails clickXaitProbeObj stays null and
		// the setup block is skipped.
		if( GameObject.Find(name + "Click_XAITProbe"))
			clickXaitProbeObj = GameObject.Find(name + "Click_XAITProbe");
		else
		{
            UnityEngine.Object xaitProbeModel = Resources.Load( "DynamicLoad/Tools/XAITProbeClick" );
            if( xaitProbeModel != null )
            {
                clickXaitProbeObj = Instantiate(
                    xaitProbeModel,
                    transform.position,
                    transform.rotation ) as GameObject;
            } 
        }

		if( clickXaitProbeObj )
		{
			clickXaitMoveComponent = clickXaitProbeObj.GetComponent<NavMeshAgent>();
			clickXaitMoveComponent.acceleration = 10.0f;
						
			clickXaitProbeObj.transform.name = name + "Click_XAITProbe";
			clickXaitProbeObj.transform.parent = transform.parent;
			// Tinted magenta and halved in scale to tell it apart from the path probe; needs a
			// Renderer on the prefab.
			clickXaitProbeObj.GetComponent<Renderer>().material.color = Color.magenta;
			clickXaitProbeObj.transform.localScale = new Vector3(.5f, .5f, .5f);
		}

        // Needs the path probe from above; this speed becomes the walk speed StartWalking reads.
        xaitMoveComponent.speed = motionGroup1Speed;

		if(useWalkManagerSettings == true)
		{
			walkManagerObj = GameObject.Find("WalkManager");
			if(GameObject.Find("WalkManager") == null)
			{
                walkManagerObj = Instantiate(Resources.Load("DynamicLoad/Tools/WalkManager")) as GameObject;
				walkManagerObj.name = "WalkManager";
			}
			// The WalkManager must carry a WalkManager component, including one spawned from the
			// prefab.
			turnCurve = walkManagerObj.GetComponent<WalkManager>().turnCurve;
		}
    }
	
	// Update is called once per frame
	void Update()
    {
        // Keeps the NPC upright: when any pitch or roll appears, the rotation is rebuilt from only
        // its y and w quaternion components.
        if(transform.eulerAngles.x != 0 || transform.eulerAngles.z != 0)
            transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);

        if (xaitMoveComponent && pathShow)
        {
            // Draws one segment per consecutive corner pair; with fewer than two corners nothing
            // is drawn.
            for (int i = 0; i < xaitMoveComponent.path.corners.Length - 1; i++)
                Debug.DrawLine(xaitMoveComponent.path.corners[i], xaitMoveComponent.path.corners[i + 1], Color.red);
        }

        if (xaitMoveComponent)
        {
            // Reapplied each frame so changing these fields at runtime takes effect immediately.
            if ( enableXAITCollision )
                xaitMoveComponent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
            else
                xaitMoveComponent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
				
            if ( useCustomStoppingDistance )
                xaitMoveComponent.stoppingDistance = customStoppingDistance;
        }
    }

	public void startWalkEvent ( Vector3 walkDestination)
	{
		// Stopping by name cancels a preparation still in progress so the newest request wins;
		// StopCoroutine(string) only finds coroutines started with the string form, as below.
		StopCoroutine("PrepareToWalk");

		// Clears any end facing left by the overload below.
		GetComponent<PathFromCurveController>().useEndRotation = false;
		
        StartCoroutine( "PrepareToWalk", walkDestination);
    }

	public void startWalkEvent ( Vector3 walkDestination, Vector3 walkDestinationRotation )
	{
		StopCoroutine("PrepareToWalk");
		
		// The requested final facing is kept on the controller; PrepareToWalk also uses it as the
		// turn goal when the destination is too close, then clears the flag.
		GetComponent<PathFromCurveController>().endRotation = walkDestinationRotation;
		GetComponent<PathFromCurveController>().useEndRotation = true;
		
        StartCoroutine( "PrepareToWalk", walkDestination);
    }

	/// <summary>
	/// Flattens the rotation, then takes the shortest signed yaw difference: from 350 to 10 degrees
	/// DeltaAngle gives +20, so the multiplier is +2.5.
	/// </summary>
	public void endWalkEvent ( GameObject destinationObject )
	{
        transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);

        finalStartingRotation = transform.eulerAngles.y;
        finalDesiredRotation = destinationObject.transform.eulerAngles.y;
        finalRotationDifference = Mathf.DeltaAngle(finalStartingRotation, finalDesiredRotation);

        if (finalRotationDifference < 0)
            finalRotationMultiplier = -2.5f;
        else
            finalRotationMultiplier = 2.5f;

        // Differences within 3 degrees either way are left as they are.
        if (finalRotationDifference > 3 || finalRotationDifference < -3)
            StartCoroutine(FinalNavRotation(destinationObject));
    }

    IEnumerator PrepareToWalk(Vector3 walkDestination)
    {

		// Marks the controller as setting up a new walk before the short delay, so it knows a walk
		// is pending.
		GetComponent<PathFromCurveController>().newWalkInitializing = true;
		
        yield return new WaitForSeconds(0.1f);

		targetDistanceTooClose = false;

		// Stored before waiting so the controller already knows the new goal while it finishes
		// stopping.
		GetComponent<PathFromCurveController>().endPosition = walkDestination;

		// If a stop is running, polls every 15 ms until it ends, then plans from where the NPC
		// halted.
		if( GetComponent<PathFromCurveController>().isStopping == true)
		{		
			while( GetComponent<PathFromCurveController>().isStopping)
			   yield return new WaitForSeconds(.015f);
			GeneratePath(walkDestination);
		}

        if ( GetComponent<PathFromCurveController>().isStopping == false)
		{		
			// While walking, a new direction beyond 60 degrees from the current heading (per
			// getAngle) asks the controller to stop; the block below then waits and replans.
			// Smaller changes keep walking and are replanned through StartChangingDirection.
			if(GetComponent<PathFromCurveController>().isWalking == true)
			{
				float newRot = GetComponent<PathFromCurveController>().getAngle(walkDestination);

				if(Mathf.Abs(newRot) > 160)
					GetComponent<PathFromCurveController>().isStopping = true;
				else if(Mathf.Abs(newRot) > 60)
					GetComponent<PathFromCurveController>().isStopping = true;
			}
			else
			    GeneratePath(walkDestination);
		}

		if( GetComponent<PathFromCurveController>().isStopping == true)
		{		
			while( GetComponent<PathFromCurveController>().isStopping)
			   yield return new WaitForSeconds(.015f);
			GeneratePath(walkDestination);
		}

		GetComponent<PathFromCurveController>().rotationReady = false;
        // Advances walkID once per prepared walk.
        GetComponent<PathFromCurveController>().walkID++;

		// Head look is redirected only for destinations farther than 0.5 units and only when the
		// head controller is not already targeting something.
		if( GetComponent<HeadLookControllerAdvanced>() != null && Vector3.Distance(transform.position, walkDestination) > .5f)
		if(!GetComponent<HeadLookControllerAdvanced>().isStatusTargeting())
		{
			GetComponent<HeadLookControllerAdvanced>().setStatusWalkTargeting();
			
			// The marker is created once by name and reused afterwards.
			if(!GameObject.Find( name + "_WalkTargetMarker"))
				headTargetObject = new GameObject(name + "_WalkTargetMarker");
			else if(!headTargetObject)
				headTargetObject = GameObject.Find(name + "_WalkTargetMarker");
				
			headTargetPosition = walkDestination;
			// Raised 1.5 units above the destination.
			headTargetPosition.y = walkDestination.y + 1.5f;
			headTargetObject.transform.position = headTargetPosition;

			GetComponent<HeadLookControllerAdvanced>().useTargetObject = true;
			GetComponent<HeadLookControllerAdvanced>().targetObject = headTargetObject;
		}

		yield return new WaitForSeconds(.25f);

		// Resets the turn clock and the once-only handoff flag for this turn.
		currentTime = 0;
		normalizedTime = 0;
		walkingTriggered = false;

		GetComponent<PathFromCurveController>().newWalkInitializing = true;
		GetComponent<PathFromCurveController>().finalRotationStarted = false;
		turnStartRotation = transform.eulerAngles;

		// Both markers are created together on first use; later calls look up the first by name if
		// the field is empty.
		if(!GameObject.Find( name + "_TurnTargetMarker"))
		{
			turnEndTarget = new GameObject(name + "_TurnTargetMarker");
			turnEndTarget2 = new GameObject(name + "_TurnTargetMarker2");
		}
		else if(!turnEndTarget)
			turnEndTarget = GameObject.Find(name + "_TurnTargetMarker");

		// Placing the marker at the NPC makes LookAt give the heading from the NPC to the chosen
		// point.
		turnEndTarget.transform.position = transform.position;
		
		// While walking the turn aims straight at the destination; when standing it aims at the
		// first waypoint of the new path, or at the destination if that path has no keys.
		if(GetComponent<PathFromCurveController>().isWalking == true)
		{
			GetComponent<PathFromCurveController>().rotationReady = false;
			turnEndTarget.transform.LookAt(walkDestination);
		}
		else
		{
			if(GetComponent<PathFromCurveController>().newPathTrnX.length > 0)
				turnEndTarget2.transform.position = GetComponent<PathFromCurveController>().getFirstNewWaypoint();
			else
				turnEndTarget2.transform.position = walkDestination;
				
			turnEndTarget.transform.LookAt(turnEndTarget2.transform.position);
		}

		// If the look-at point is effectively on top of the NPC there is no heading to take, so
		// the else branch uses the requested end rotation or keeps the current facing.
		if(Vector3.Distance(transform.position, turnEndTarget2.transform.position) > targetDistanceThreshold)
		{
			// Closer than 0.5 units, GeneratePath builds a two-key path whose time is distance +
			// 0.01; e.g. 0.3 units gives 0.31, under 0.5, so the target counts as too close.
			if(Vector3.Distance(transform.position, turnEndTarget2.transform.position) < .5f)
			{
				GeneratePath(walkDestination);
				if(GetComponent<PathFromCurveController>().newTotalTime < .5f)
					targetDistanceTooClose = true;
			}

			if(targetDistanceTooClose == true)
			{
				// A too-close target turns to the requested end rotation if one was given,
				// consuming it.
				if(GetComponent<PathFromCurveController>().useEndRotation == true)
				{
					turnEndRotation = GetComponent<PathFromCurveController>().endRotation;
					GetComponent<PathFromCurveController>().useEndRotation = false;
				}
				else
					turnEndRotation = turnEndTarget.transform.eulerAngles;
			}
			else
				turnEndRotation = turnEndTarget.transform.eulerAngles;
		}
		else
		{
			targetDistanceTooClose = true;
			
			if(GetComponent<PathFromCurveController>().useEndRotation == true)
			{
				turnEndRotation = GetComponent<PathFromCurveController>().endRotation;
				GetComponent<PathFromCurveController>().useEndRotation = false;
			}
			else
				turnEndRotation = transform.eulerAngles;
		}
		
		bool tempPass = true;
				
		if(tempPass == true)
		{
			// From here the turn is computed and played.
			pathRetryCounter = 0;
			tempTurnRotation = turnStartRotation;

            if(GetComponent<HeadLookControllerAdvanced>() != null)
            {

                // The sign of the head controller's currentDir picks the turn direction: negative
                // forces a negative turnAngle, positive a positive one, zero uses shortest-way
                // legacy math.
                float dirHolder = GetComponent<HeadLookControllerAdvanced>().currentDir;

                // E.g. start 10, end 100: 100 - 360 - 10 = -270; beyond 200 degrees, so it flips
                // the other way: 100 - 10 = 90.
                if (dirHolder < 0)
                {
                    legacyTurn = false;
                    if (turnEndRotation.y > turnStartRotation.y)
                        turnAngle = (turnEndRotation.y - 360) - turnStartRotation.y;
                    else
                        turnAngle = turnEndRotation.y - turnStartRotation.y;

                    if (Mathf.Abs(turnAngle) > 200)
                    {
                        dirHolder = 1;
                        if (turnEndRotation.y < turnStartRotation.y)
                            turnAngle = (turnEndRotation.y+360) - turnStartRotation.y;
                        else
                            turnAngle = turnEndRotation.y - turnStartRotation.y;
                    }
                }
                else if (dirHolder > 0)
                {
                    legacyTurn = false;
                    if (turnEndRotation.y < turnStartRotation.y)
                        turnAngle = (turnEndRotation.y + 360) - turnStartRotation.y;
                    else
                        turnAngle = turnEndRotation.y - turnStartRotation.y;


                    if (Mathf.Abs(turnAngle) > 200)
                    {
                        if (turnEndRotation.y > turnStartRotation.y)
                            turnAngle = (turnEndRotation.y - 360) - turnStartRotation.y;
                        else
                            turnAngle = turnEndRotation.y - turnStartRotation.y;
                    }
                }

                else
                {
                    legacyTurn = true;
                    if (turnEndRotation.y < turnStartRotation.y)
                    {
                        turnAngle = turnStartRotation.y - turnEndRotation.y;
                        if (turnAngle > (360.0f - turnAngle))
                        {
                            finalRotationOffset = 360.0f;
                            turnAngle = 360.0f - turnAngle;
                        }
                        else
                            finalRotationOffset = 0.0f;
                    }
                    else
                    {
                        turnAngle = turnEndRotation.y - turnStartRotation.y;
                        if (turnAngle > (360 - turnAngle))
                        {
                            finalRotationOffset = -360.0f;
                            turnAngle = 360.0f - turnAngle;
                        }
                        else
                            finalRotationOffset = 0.0f;
                    }
                }

            }
            else
            {
                legacyTurn = true;
                if (turnEndRotation.y < turnStartRotation.y)
                {
                    turnAngle = turnStartRotation.y - turnEndRotation.y;
                    if (turnAngle > (360.0f - turnAngle))
                    {
                        finalRotationOffset = 360.0f;
                        turnAngle = 360.0f - turnAngle;
                    }
                    else
                        finalRotationOffset = 0.0f;
                }
                else
                {
                    turnAngle = turnEndRotation.y - turnStartRotation.y;
                    if (turnAngle > (360 - turnAngle))
                    {
                        finalRotationOffset = -360.0f;
                        turnAngle = 360.0f - turnAngle;
                    }
                    else
                        finalRotationOffset = 0.0f;
                }
            }


			// Duration is |turnAngle| / 180 times the multiplier, tripled while walking: a
			// 90-degree turn with multiplier 1 takes 0.5 s standing and 1.5 s walking.
			float tempTurnSpeedMultiplier = turnSpeedMultiplier;
			
			if(GetComponent<PathFromCurveController>().isWalking)
			{
				totalTime = (turnAngle/180) * (tempTurnSpeedMultiplier) * 3;
			}
			else
			{
				totalTime = (turnAngle/180) * (tempTurnSpeedMultiplier);
			}
				
			if(totalTime < 0)
				totalTime *= -1; 
				
			// A zero-degree turn still gets 0.01 s so the loop runs and the handoff fires.
			if(totalTime == 0)
				totalTime += .01f;
				
			// Runs until the curve completes or the controller begins its own final rotation,
			// stepping every 15 ms.
			while(normalizedTime < 1 && totalTime > 0 && GetComponent<PathFromCurveController>().finalRotationStarted == false)
			{
				currentTime += Time.deltaTime;
				normalizedTime = currentTime/totalTime;
			
				// Legacy turns interpolate toward the offset end yaw; the others add the signed
				// turnAngle scaled by the curve.
				if(legacyTurn == true)	
					tempTurnRotation.y = turnStartRotation.y + ((turnEndRotation.y + finalRotationOffset - turnStartRotation.y) * (turnCurve.Evaluate(normalizedTime)));
				else
					tempTurnRotation.y = turnStartRotation.y + (turnAngle) * (turnCurve.Evaluate(normalizedTime));
				
				transform.eulerAngles = tempTurnRotation;
				yield return new WaitForSeconds(.015f);
				
				// Hands off once, at the turn's halfway point, or on the first step when the
				// target is too close, so walking overlaps the end of the turn.
				if ((normalizedTime > .5f && walkingTriggered == false)
                    || (targetDistanceTooClose == true && walkingTriggered == false)
                    )
				{
					walkingTriggered = true;
					
					if(GetComponent<HeadLookControllerAdvanced>() != null)
						if(!GetComponent<HeadLookControllerAdvanced>().isStatusTargeting())
							GetComponent<HeadLookControllerAdvanced>().setStatusIdle();

    				// While already walking only the direction and path change; otherwise a fresh
    				// walk starts.
    				if(GetComponent<PathFromCurveController>().isWalking)
    				{
						   StartChangingDirection(walkDestination);
					}
					else
				    	StartWalking(walkDestination);
				}
			}

			// RotationStart is skipped for too-close targets.
			if(targetDistanceTooClose == false)
			   GetComponent<PathFromCurveController>().RotationStart();

			yield return new WaitForSeconds(.015f);
		}
    }

    /// <summary>
    /// Two modes: destinations under 0.5 units get a straight two-key path directly; farther ones
    /// are snapped onto the NavMesh and planned by the probe agent asynchronously.
    /// </summary>
    public void GeneratePath( Vector3 walkDestination )
     {
        bool startResample = false;
        Vector3 startPosition = Vector3.zero;
        Vector3 endPosition = Vector3.zero;
		
		GetComponent<PathFromCurveController>().walkDestinationInvalid = false;
		GetComponent<PathFromCurveController>().postPathTimeExtension = 0;

        // E.g. 0.3 units away gives keys at times 0 and 0.31 on each axis.
        if ( Vector3.Distance( transform.position, walkDestination ) < .5f )
        {
		
			float newTime = Vector3.Distance(transform.position, walkDestination) + .01f;
			GetComponent<PathFromCurveController>().newPathTrnX = new AnimationCurve(new Keyframe(0, transform.position.x), new Keyframe(newTime, walkDestination.x));
			GetComponent<PathFromCurveController>().newPathTrnY = new AnimationCurve(new Keyframe(0, transform.position.y), new Keyframe(newTime, walkDestination.y));
			GetComponent<PathFromCurveController>().newPathTrnZ = new AnimationCurve(new Keyframe(0, transform.position.z), new Keyframe(newTime, walkDestination.z));
			GetComponent<PathFromCurveController>().newTotalTime = newTime;
			// Built from the WalkManager's key array, giving the controller its own curve.
			GetComponent<PathFromCurveController>().pathTime = new AnimationCurve(GetComponent<PathFromCurveController>().walkManagerObj.GetComponent<WalkManager>().pathTime.keys);
        }
        else
        {
	        GetComponent<PathFromCurveController>().pathGenerationOffset = 0;
			GetComponent<PathFromCurveController>().pathGenerationStartOffset = 0;
			
			NavMeshHit hit;
			
	        // Start must lie within 0.1 of the NavMesh; otherwise the radius widens 2, 4, 8 ...
	        // 512 (nine tries) and stops once it reaches 1024. With no hit, startPosition stays
	        // Vector3.zero.
	        bool sampled = NavMesh.SamplePosition(transform.position, out hit, .1f, NavMesh.AllAreas);
	      
	        if ( !sampled)
	        {
	        	startResample = true;
	        
	        	bool subSamped = false;
		        float subSampleRadius = 2.0f;
		        
		        do
		        {
			        subSamped = NavMesh.SamplePosition(transform.position, out hit, subSampleRadius, NavMesh.AllAreas);
			        subSampleRadius *= 2;
		        } while(!subSamped && subSampleRadius < 1000);
		        
		        if(subSamped == true)
		        	startPosition = hit.position;
	        }	        
			
			if(startResample)
				clickXaitMoveComponent.Warp(startPosition);
			else
				clickXaitMoveComponent.Warp(transform.position);
				
	        NavMeshHit targethit;
			
	        // Destination is tried within 1 unit, then 100; on the wider hit the goal becomes the
	        // nearest NavMesh point, and the gap distance is kept as postPathTimeExtension. With
	        // no hit it passes through unchanged.
	        bool sampledTarget = NavMesh.SamplePosition(walkDestination, out targethit, 1.0f, NavMesh.AllAreas);
	      			
	        if ( !sampledTarget)
	        {
		        bool subSamped = NavMesh.SamplePosition(walkDestination, out targethit, 100.0f, NavMesh.AllAreas);
	      		
				if(subSamped == true)
				{
					endPosition = targethit.position;
					GetComponent<PathFromCurveController>().walkDestinationInvalid = true;
					GetComponent<PathFromCurveController>().postPathTimeExtension = Vector3.Distance(endPosition, walkDestination);
					// Keeps the requested x and z but takes the NavMesh point's height.
					GetComponent<PathFromCurveController>().walkDestination = new Vector3(walkDestination.x, endPosition.y, walkDestination.z);
					GetComponent<PathFromCurveController>().endPosition = endPosition;
					walkDestination = endPosition;
				}
	        }

			// When the start was off-mesh, both offsets hold the distance to the snapped start and
			// the new curves are seeded with one key at the NPC's real position at time 0.
			if(startResample)
			{
				GetComponent<PathFromCurveController>().pathGenerationOffset = Vector3.Distance(transform.position, startPosition);
				GetComponent<PathFromCurveController>().pathGenerationStartOffset = Vector3.Distance(transform.position, startPosition);
				
				GetComponent<PathFromCurveController>().newPathTrnX = new AnimationCurve();
				GetComponent<PathFromCurveController>().newPathTrnY = new AnimationCurve();
				GetComponent<PathFromCurveController>().newPathTrnZ = new AnimationCurve();

				GetComponent<PathFromCurveController>().newPathTrnX.AddKey(0, transform.position.x);
				GetComponent<PathFromCurveController>().newPathTrnY.AddKey(0, transform.position.y);
				GetComponent<PathFromCurveController>().newPathTrnZ.AddKey(0, transform.position.z);
				
				xaitMoveComponent.Warp(startPosition);
			}
			else
				xaitMoveComponent.Warp(transform.position);
				
			GetComponent<PathFromCurveController>().pathGenerationAuthorized = true;

		    GetComponent<PathFromCurveController>().startYValue = transform.position.y;

		    // SetDestination plans over later frames, so the curves are built in
		    // PathWaitForCompletion once pathPending clears.
		    xaitMoveComponent.SetDestination(walkDestination);

			StartCoroutine("PathWaitForCompletion");

		}
    }

	/// <summary>
	/// Polls every 15 ms until the agent's path is ready, then asks the probe's curve generator to
	/// build the path; the probe must carry that component.
	/// </summary>
	IEnumerator PathWaitForCompletion()
	{
	    while ( xaitMoveComponent.pathPending )
		    yield return new WaitForSeconds( .015f );
		    
		xaitMoveComponent.GetComponent<PathFromCurveXAITCurveGenerator>().GeneratePath();
		    
		yield return new WaitForSeconds(.015f);
	}



    /// <summary>
    /// Walk speed is the agent speed (motionGroup1Speed from Start unless changed), cut to 0.25 for
    /// too-close targets.
    /// </summary>
    public void StartWalking(Vector3 walkDestination)
    {

		StartCoroutine("HeadControllerRangeCheck", walkDestination);

        walkSpeed = xaitMoveComponent.speed;

		if(targetDistanceTooClose == true)
			walkSpeed = .25f;
			
		// Starts only if a path with keys exists; otherwise logs the key count and does nothing.
		if(GetComponent<PathFromCurveController>().newPathTrnX.length>0)
		    GetComponent<PathFromCurveController>().WalkStart(walkSpeed);
        else
            Debug.LogWarning("Could not start walk, path had a length of " + GetComponent<PathFromCurveController>().newPathTrnX.length);

    }

	/// <summary>
	/// Used while already walking: the controller keeps moving at the new speed while a fresh path
	/// is generated.
	/// </summary>
	public void StartChangingDirection(Vector3 walkDestination)
	{
		StartCoroutine("HeadControllerRangeCheck", walkDestination);
		
		// The speed set for this walk (a run keeps running), as in StartWalking.
		walkSpeed = xaitMoveComponent.speed;
		
		if(targetDistanceTooClose == true)
			walkSpeed = .25f;
		
		GetComponent<PathFromCurveController>().SetWalkSpeed(walkSpeed);
		GeneratePath(walkDestination);
	}

	/// <summary>
	/// Waits until the NPC is within 0.5 units of the destination, then returns the head to its
	/// default target unless it is targeting something; without a head controller it does nothing.
	/// </summary>
	IEnumerator HeadControllerRangeCheck(Vector3 walkDestination)
	{
		if( GetComponent<HeadLookControllerAdvanced>() )
		{
			while(Vector3.Distance(transform.position, walkDestination) > .5f)
				yield return new WaitForSeconds(.015f);
			
			if(!GetComponent<HeadLookControllerAdvanced>().isStatusTargeting())
				GetComponent<HeadLookControllerAdvanced>().targetObject = GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
		}
		yield return new WaitForSeconds(.015f);
	}
	
	/// <summary>
	/// Waits while rangeTarget stays within 5 units, then uncuts and destroys the object named
	/// after this NPC with "_XAITCut" (which must exist) and sets a named flag in
	/// PosScript.GlobalContext to true.
	/// </summary>
	IEnumerator WalkRestartRangeCheck(GameObject rangeTarget)
	{
		Debug.Log("Entering Loop.  In theory range from " + rangeTarget.name + " to " + gameObject.name + " is " + Vector3.Distance(rangeTarget.transform.position, transform.position));
		while(Vector3.Distance(rangeTarget.transform.position, transform.position) < 5.0f)
		{
		Debug.Log("Range from " + rangeTarget.name + " to " + gameObject.name + " is " + Vector3.Distance(rangeTarget.transform.position, transform.position));
			yield return new WaitForSeconds(.015f);
		}

		Debug.Log("Turning off " + name + "_XAITCut");
		GameObject.Find(name + "_XAITCut").GetComponent<XaitCutComponent>().State = XaitCutComponent.CutState.UNCUT;
		Destroy(GameObject.Find(name + "_XAITCut"));

		PosScript.GlobalContext.Set( "JacksonSquare_Park_PedestrianMaleWalking", true);
		yield return new WaitForSeconds(.015f);
	}
	/// <summary>
	/// Needs endWalkEvent to have set finalDesiredRotation and the sign. Each 0.03 s step turns by
	/// 2.5 × 0.03 × remaining angle, about 7.5%, so 40 degrees left gives a 3-degree step; it ends
	/// within 0.5 degrees.
	/// </summary>
	public IEnumerator FinalNavRotation(GameObject destinationObject)
    {
        rotationSlower = 30.0f;

        while(rotationSlower >0.5f)
        {
            rotationSlower = Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, finalDesiredRotation));
            transform.Rotate(finalRotationMultiplier * Vector3.up * timeStep * rotationSlower);
            turnTime += timeStep;
            yield return new WaitForSeconds(timeStep);
        }
       
        yield break;
    }	

    /// <summary>
    /// Halts the path agent and clears the controller's walking and following flags; does nothing
    /// without an agent.
    /// </summary>
    public void StopWalking()
    {
        if(xaitMoveComponent!=null)
        {
            xaitMoveComponent.Stop();
            gameObject.GetComponent<PathFromCurveController>().isWalking = false;
            gameObject.GetComponent<PathFromCurveController>().isFollowing = false;
        }
    }
}
