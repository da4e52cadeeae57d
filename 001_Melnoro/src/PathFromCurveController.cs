/*
 * Moves a game object along a path stored as three AnimationCurves, one per axis, keyed in
 * seconds, and turns it smoothly toward a point slightly ahead on that path. Update runs one of
 * two modes. Follow mode records a probe object's position into the curves at a fixed interval and
 * replays them after a delay. Walk mode plays curves handed over by WalkStart with eased timing,
 * optional deceleration, an optional end rotation and a request to PathFromCurveWaypointManager
 * near the end. Start must run first, since it copies the blend curves from a WalkManager object
 * and creates the marker objects that Update moves each frame. PathFromCurveWaypointManager, on
 * the same object, walks a looping list of waypoints by asking NPCNavMeshController to prepare
 * each walk, and forces the next one when the object stands still for too long.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathFromCurveController : MonoBehaviour {

    /// <summary>
    /// True while Update plays a path. The walk branch clears it when deceleration runs out or the
    /// end time passes, and FollowStart sets it alongside isFollowing.
    /// </summary>
    public bool isWalking;

    // Simple anti-itterator fail-safe
    public int walkID;
    /// <summary>
    /// Update copies walkID into currentWalkID when currentTime is exactly zero, and a walk only
    /// ends by time while both still match.
    /// </summary>
    public int currentWalkID;
    /// <summary>
    /// When true, Start replaces the five curves below with copies of the WalkManager object's
    /// curves, so values set here in the editor are replaced.
    /// </summary>
    public bool useWalkManagerSettings = true;
    /// <summary>
    /// Maps progress currentTime/totalTime to a fraction that is then scaled back by totalTime, so
    /// the same path curves can be walked with easing; the linear default leaves timing unchanged.
    /// </summary>
    public AnimationCurve pathTime = AnimationCurve.Linear(0, 0, 1, 1);
    /// <summary>
    /// Multiplies the walk-mode time step, so 2 covers the path in half of totalTime.
    /// </summary>
    public float walkSpeed = 1;
    /// <summary>
    /// Follow mode reads X and Z from this object's position; Y comes from the walker itself.
    /// </summary>
    public GameObject xaitProbeObj;

    public GameObject walkManagerObj;
    public Vector3 walkDestination = Vector3.zero;
    public bool isAutowalk = false;

    // FOllow
    public bool isFollowing;

    // is set to true when creating a path; doublechecks initialization so we prevent bugs
    public bool isWaypointManagerWalk = false;
    /// <summary>
    /// Set once per walk when the waypoint manager has been asked for the next stop, so the request
    /// is not repeated every frame; WalkStart clears it.
    /// </summary>
    public bool newWaypointManagerWaypointCalled = false;

    /// <summary>
    /// While true the end rotation is not begun; WalkStart clears it.
    /// </summary>
    public bool newWalkInitializing = false;
    public bool walkInterupted = false;
    public bool pathGenerationAuthorized = false;
    public float pathGenerationOffset = 0f;
    public float pathGenerationStartOffset = 0f;
    public float startYValue = 0f;

    // Path-animation New (dynamic animation track)
    public AnimationCurve pathTrnX; // animation
    /// <summary>
    /// These are the curves being played now, keyed by time in seconds from the start. WalkStart
    /// fills them from the new curves below, and FollowStart empties them for recording.
    /// </summary>
    public AnimationCurve pathTrnY; // animation
    public AnimationCurve pathTrnZ; // animation
    /// <summary>
    /// Set by callers to ease out: Update then advances decelerationCurrentTime for
    /// decelerationTotalTime seconds and ends the walk.
    /// </summary>
    public bool isStopping = false;
    public bool walkDestinationInvalid;
    public float postPathTimeExtension;

    // path-animation
    public AnimationCurve newPathTrnX; // animation
    /// <summary>
    /// Pending path for the next walk. Other code fills it together with newTotalTime, and
    /// WalkStart then moves it into the pathTrn curves and empties it.
    /// </summary>
    public AnimationCurve newPathTrnY; // animation
    public AnimationCurve newPathTrnZ; // animation

    // look target
    public Vector3 target = Vector3.zero;
    /// <summary>
    /// Up direction used by every LookAt call in this class.
    /// </summary>
    public Vector3 upVector = Vector3.up;

    // rotation
    public bool rotationReady = false;
    public AnimationCurve turnBlendCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);  // Blending animation
    public GameObject turnBlendTarget; // Blending target indicator
    public GameObject turnTarget;      // Turn target indicator
    private float minTurnBlendTargetDistance = 0.03f;  // The min distance the user needs to be from his next position before rotation starts

    // temporary rotation helpers
    public float tempRotationTurnAngle = 0;
    /// <summary>
    /// Set once when a walk-mode turn begins. They hold the shortest turn size in degrees and the
    /// 0, 360 or -360 offset added to the target yaw, so the blend crosses 0/360 the short way.
    /// </summary>
    public float tempRotationFinalOffset = 0;

    // end rotation (needed for platforms so the camera ends perfectly in the right pos/rot)
    public Vector3 endPosition = new Vector3(0f,0f,0f);
    public Vector3 endRotation = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// When true, the walk ends facing endRotation and WalkStop with teleport applies it; the
    /// waypoint manager switches it off for its walks.
    /// </summary>
    public bool useEndRotation = false;

    // end rotation  - in case we need one at the end
    public float finalRotationStart = 0f;
    /// <summary>
    /// finalRotationStart holds the yaw when the end turn begins. finalRotationTurnAngle holds the
    /// shortest turn size, and finalRotationOffset is the 0/360/-360 added to endRotation.y, as in
    /// the per-frame turn.
    /// </summary>
    public float finalRotationTurnAngle = 0f;
    public bool finalRotationStarted = false;
    public AnimationCurve finalTurnBlendCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);  // Blending animation
    public float finalRotationOffset = 0f;

    // waypoint & transition speed
    public AnimationCurve accelerationCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve decelerationCurve = AnimationCurve.Linear(0, 0, 1, 1);
    /// <summary>
    /// Index of the path key that getNextWaypoint treats as the current waypoint; WalkStart resets
    /// it to 1, so keys 0 and 2 are its neighbours.
    /// </summary>
    public int currentKey = 0;
    public GameObject previousWaypointTarget;
    public GameObject waypointTarget;
    public GameObject nextWaypointTarget;
    public Vector3 previousWaypoint = Vector3.zero;
    public Vector3 waypoint = Vector3.zero;
    public Vector3 nextWaypoint = Vector3.zero;
    public Vector3 targetDir;
    /// <summary>
    /// Set by getNextWaypoint: the direction from the current to the next waypoint, and the angle
    /// in degrees between the incoming and outgoing path segments.
    /// </summary>
    public float waypointAngle;

    // time
    public float totalTime = 5f; // this is for testing purposes
    /// <summary>
    /// Walk clock in seconds. In follow mode it starts at minus the delay, so playback begins that
    /// long after recording.
    /// </summary>
    public float currentTime;
    public float newTotalTime = 0; // this is for testing purposes
    /// <summary>
    /// Holds a curve time in seconds, not a 0 to 1 value: pathTime's output scaled by totalTime.
    /// The position curves are sampled at it.
    /// </summary>
    public float normalizedTime;
    /// <summary>
    /// Length in seconds of the ease-out started by isStopping; over it decelerationNormalizedTime
    /// runs from 0 to just above 1 and feeds decelerationCurve.
    /// </summary>
    public float decelerationTotalTime = 0.5f;
    public float decelerationCurrentTime;
    public float decelerationNormalizedTime;
    public float rotationCurrentTime;
    public float rotationNormalizedTime;
    /// <summary>
    /// How far ahead on the clock the look target is sampled, so the walker turns toward where it
    /// will be rather than where it is.
    /// </summary>
    public float rotationTimeOffset = 0.1f;
    public float totalRotationBlendTime = 1f;
    /// <summary>
    /// Seconds for a 180° turn in walk mode; turns scale linearly, so 90° takes 1 second.
    /// RotationStart also uses it as a whole-turn length.
    /// </summary>
    private float defaultTotalRotationBlendTime = 2f;
    public float currentRotationBlendTime;
    public float totalTimeWithTurn = 1f;
    public float normalizedRotationBlendTime;

    public float currentFinalRotationBlendTime = 1f;
    public float totalFinalRotationBlendTime = 1f;
    /// <summary>
    /// Seconds for a 180° end rotation, so a 90° end turn gets 0.5 seconds.
    /// </summary>
    private float defaultTotalFinalRotationBlendTime = 1f;
    public float normalizedFinalRotationBlendTime ;
    public float finalRotationPreStopTime = 0.5f;
    /// <summary>
    /// How long before totalTime, in curve time, the end rotation or the waypoint request starts;
    /// finalRotationPreStopTime is rescaled from it by turn size.
    /// </summary>
    public float defaultFinalRotationPreStopTime = 0.5f;

    // recording
    public float recordingTime = 0;
    public float recordingWaitTime = 0;
    /// <summary>
    /// Seconds between recorded keys in follow mode; at 0.25, four keys per axis are added each
    /// second.
    /// </summary>
    public float recordingInterval = 0.25f;
    public float rotationTime = 0;
    /// <summary>
    /// How far playback trails the recording clock in follow mode, in seconds, on top of the
    /// FollowStart delay.
    /// </summary>
    public float recordingPlaybackDelay = 0.1f;

    public bool rotationStarted = false;        // is the rotation from the camera position and rotation to the next position/rotation started
    /// <summary>
    /// Scales follow-turn duration, not rate: a turn takes |angle|/180 times this value in seconds.
    /// At 1 a 180° turn takes one second, and 2 halves the speed.
    /// </summary>
    public float followRotationSpeed = 1f;

    // temporary helpers
    public Vector3 startRotation;
    public Vector3 tempPosition;
    public Vector3 tempRotation;
    PathFromCurveControllerRotation tempAngle;
    float rotationOffset;   // a legacy follow turn's offset across 0/360, kept for the whole turn

    // value for testing
    public float followCurrentTurnDirection = 0f;
    public float followTurnAngle = 0f;
    /// <summary>
    /// Chooses the follow turn formula. True uses the shortest-way turn with rotationOffset; false
    /// uses the signed followTurnAngle picked from the head-look direction.
    /// </summary>
    public bool followLegacyTurn = true;

    /// <summary>
    /// Must run before Update, because it pulls the shared settings and creates the marker objects.
    /// WalkManager is looked up by name and, if missing, instantiated from Resources and renamed so
    /// later controllers find the same one. Each curve is rebuilt from a copy of the keys, so
    /// editing this object's curve leaves WalkManager's unchanged.
    /// </summary>
    public void Start () {
        if (this.useWalkManagerSettings) {
            this.walkManagerObj = GameObject.Find("WalkManager");
            if (GameObject.Find("WalkManager") == null) {
                this.walkManagerObj = Instantiate(Resources.Load("DynamicLoad/Tools/WalkManager")) as GameObject;
                this.walkManagerObj.name = "WalkManager";
            }
            this.pathTime = new AnimationCurve(this.walkManagerObj.GetComponent<WalkManager>().pathTime.keys);
            this.turnBlendCurve = new AnimationCurve(this.walkManagerObj.GetComponent<WalkManager>().turnBlendCurve.keys);
            this.finalTurnBlendCurve = new AnimationCurve(this.walkManagerObj.GetComponent<WalkManager>().finalTurnBlendCurve.keys);
            this.accelerationCurve = new AnimationCurve(this.walkManagerObj.GetComponent<WalkManager>().accelerationCurve.keys);
            this.decelerationCurve = new AnimationCurve(this.walkManagerObj.GetComponent<WalkManager>().decelerationCurve.keys);
        }
        // The probe object is taken from NPCNavMeshController when that component is present;
        // Update retries this each frame while the probe is still missing.
        if(this.GetComponent<NPCNavMeshController>() != null) {
                this.xaitProbeObj = this.GetComponent<NPCNavMeshController>().xaitProbeObj;
        }
        currentTime = 0;

        // if we don't have a turnblending target, make one
        if (GameObject.Find(this.name + "_PathFromCurveTurnBlendTargetMarker")) {
            if (this.turnBlendTarget == null) {
                this.turnBlendTarget = GameObject.Find(this.name + "_PathFromCurveTurnBlendTargetMarker");
            }
        }

        // Turn temp indicators
        if (!GameObject.Find(this.name + "_PathFromCurveTurnBlendTargetMarker")) {
            this.turnBlendTarget = new GameObject(this.name + "_PathFromCurveTurnBlendTargetMarker");
            this.turnBlendTarget.transform.parent = transform.parent;

            this.turnTarget = new GameObject(this.name + "_PathFromCurveTurnTargetMarker");
            this.turnTarget.name = (this.name + "_PathFromCurveTurnTargetMarker");
            this.turnTarget.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            this.turnTarget.transform.parent = transform.parent;

            // Waypooint indicators
            this.waypointTarget = new GameObject(this.name + "_PathFromCurveTurnWaypointMarker");
            this.waypointTarget.name = (this.name + "_PathFromCurveTurnWaypointMarker");
            this.waypointTarget.transform.localScale = new Vector3(0.1f, 0.1f, 0.2f);
            this.waypointTarget.transform.parent = transform.parent;

            this.nextWaypointTarget = new GameObject(this.name + "_PathFromCurveTurnNextWaypointMarker");
            this.nextWaypointTarget.name = (this.name + "_PathFromCurveTurnNextWaypointMarker");
            this.nextWaypointTarget.transform.localScale = new Vector3(0.1f, 0.1f, 0.2f);
            this.nextWaypointTarget.transform.parent = transform.parent;

            this.previousWaypointTarget = new GameObject(this.name + "_PathFromCurveTurnPreviousWaypointMarker");
            this.previousWaypointTarget.name = (this.name + "_PathFromCurveTurnPreviousWaypointMarker");
            this.previousWaypointTarget.transform.localScale = new Vector3(0.1f, 0.1f, 0.2f);
            this.previousWaypointTarget.transform.parent = transform.parent;
        }
    }

    /// <summary>
    /// Runs one mode per frame: follow when isFollowing is set, otherwise walk when isWalking is
    /// set. Nothing moves while PosGuiLayers.IsNotPaused() returns false or the waypoint manager
    /// has paused the walk, but the probe lookup above still runs first.
    /// </summary>
    public void Update () {
        // Check our probe object and update it
        if (this.xaitProbeObj == null && this.GetComponent<NPCNavMeshController>() != null) {
            this.xaitProbeObj = this.GetComponent<NPCNavMeshController>().xaitProbeObj;
        }
        if(!PosGuiLayers.IsNotPaused()) { return;  }

        // Only waypoint-manager walks check walkPaused, and they need a
        // PathFromCurveWaypointManager on this object.
        if (this.isWaypointManagerWalk) {
            if (this.GetComponent<PathFromCurveWaypointManager>().walkPaused) { return; }
        }

        // Pathfinding
        // Pathfindinging follow
        // This section is for the follow target
        if (this.isFollowing) {

            if (currentTime == 0) {
                this.currentWalkID = walkID;
            }

            // All three clocks advance at real time here; walkSpeed and the deceleration curve
            // play no part in follow mode.
            currentTime += Time.deltaTime;
            recordingTime += Time.deltaTime;
            recordingWaitTime += Time.deltaTime;

            // This setup will show the animation X - seconds earlier than the movement
            rotationTime = (currentTime - recordingPlaybackDelay) + rotationTimeOffset;

            // Record positions every Y - seconds
            if (recordingWaitTime >= recordingInterval) {
                // Keys are added at recordingTime, which starts at 0 on FollowStart, while
                // playback samples currentTime minus recordingPlaybackDelay. Example: with a delay
                // of 1, after 2 seconds recordingTime is 2 and playback samples time 0.9, the spot
                // recorded 1.1 seconds earlier. rotationTime works out to currentTime, 0.1 seconds
                // ahead of the position.
                pathTrnX.AddKey(recordingTime, xaitProbeObj.transform.position.x);
                pathTrnY.AddKey(recordingTime, this.transform.position.y);
                pathTrnZ.AddKey(recordingTime, xaitProbeObj.transform.position.z);
                recordingWaitTime = 0f;
            }

            tempPosition.x = pathTrnX.Evaluate(currentTime - recordingPlaybackDelay);
            tempPosition.y = pathTrnY.Evaluate(currentTime - recordingPlaybackDelay);
            tempPosition.z = pathTrnZ.Evaluate(currentTime - recordingPlaybackDelay);

            transform.position = tempPosition;
            // The blend marker sits on the walker and faces the look-ahead point, so its yaw is
            // the heading the walker turns toward.
            turnBlendTarget.transform.position = this.transform.position;
            target = new Vector3(pathTrnX.Evaluate(rotationTime), pathTrnY.Evaluate(rotationTime), pathTrnZ.Evaluate(rotationTime));
            turnBlendTarget.transform.LookAt(target, upVector);

            float turnAngle = 0f;

            // Turning only happens while the look-ahead point is more than 0.05 units away. Closer
            // than that, the turn state resets so the next movement starts a fresh turn.
            if (Vector3.Distance(this.transform.position, target) > 0.05f) {
                if (!this.rotationStarted) {
                        this.rotationStarted = true;

                        // Calculate rotation angle (final y angle) ---------------------------------- IMPORTANT====****

                        // Set legacy turn to true, so we don't break the previous turning systems
                        this.followLegacyTurn = true;

                        // in order to make the turn within one full 360 degrees with matched angles, we need to calculate if we should
                        // move off first so the animation fits the turn
                        this.startRotation = this.transform.eulerAngles;
                        // A turn is planned once, when it starts: startRotation is frozen, and the
                        // direction and length chosen here hold until the turn state resets.
                        turnAngle = this.turnBlendTarget.transform.eulerAngles.y - this.startRotation.y;

                        // With a head-look controller, the sign of its currentDir picks the
                        // direction: negative turns through decreasing yaw, positive through
                        // increasing yaw. A turn longer than 200° that way is flipped to the other
                        // way. Example: start 30, target 300 and currentDir -1 give 300-360-30 =
                        // -90, a 90° turn lasting 0.5 seconds at followRotationSpeed 1. If
                        // currentDir is exactly 0, neither branch runs and the legacy formula uses
                        // the existing rotationOffset and duration.
                        if (this.GetComponent<HeadLookControllerAdvanced>() != null) {
                            this.followCurrentTurnDirection = this.GetComponent<HeadLookControllerAdvanced>().currentDir;
                            if (this.followCurrentTurnDirection < 0f) {
                                this.followLegacyTurn = false;
                                if (this.turnBlendTarget.transform.eulerAngles.y > this.startRotation.y) {
                                    this.followTurnAngle = (this.turnBlendTarget.transform.eulerAngles.y - 360f) - this.startRotation.y;
                                } else {
                                    this.followTurnAngle = this.turnBlendTarget.transform.eulerAngles.y - this.startRotation.y;
                                }
                                if(Mathf.Abs(this.followTurnAngle) > 200f) {
                                    this.followCurrentTurnDirection = 1f;
                                    if (this.turnBlendTarget.transform.eulerAngles.y < this.startRotation.y) {
                                        this.followTurnAngle = (this.turnBlendTarget.transform.eulerAngles.y + 360f) - this.startRotation.y;
                                    } else {
                                        this.followTurnAngle = this.turnBlendTarget.transform.eulerAngles.y - this.startRotation.y;
                                    }
                                }
                            this.totalRotationBlendTime = Mathf.Abs(this.followTurnAngle) / 180 * this.followRotationSpeed;
                            } else if(this.followCurrentTurnDirection > 0f) {
                                this.followLegacyTurn = false;
                                if (this.turnBlendTarget.transform.eulerAngles.y < this.startRotation.y) {
                                    this.followTurnAngle = (this.turnBlendTarget.transform.eulerAngles.y + 360f) - this.startRotation.y;
                                } else {
                                    this.followTurnAngle = this.turnBlendTarget.transform.eulerAngles.y - this.startRotation.y;
                                }
                                if (Mathf.Abs(this.followTurnAngle) > 200f) {
                                    if (this.turnBlendTarget.transform.eulerAngles.y > this.startRotation.y) {
                                        this.followTurnAngle = (this.turnBlendTarget.transform.eulerAngles.y - 360f) - this.startRotation.y;
                                    } else {
                                        this.followTurnAngle = this.turnBlendTarget.transform.eulerAngles.y - this.startRotation.y;
                                    }
                                }
                            this.totalRotationBlendTime = Mathf.Abs(this.followTurnAngle) / 180 * this.followRotationSpeed;
                            }
                        } else {
                            // Without head look, the turn takes the shorter way round. Example:
                            // start 350 and target 10 give 340, which exceeds 20, so
                            // rotationOffset becomes 360 and the turn is 20°. The blend then runs
                            // the yaw from 350 to 370, the same heading as 10.
                            if (this.turnBlendTarget.transform.eulerAngles.y < this.startRotation.y) {
                                turnAngle = this.startRotation.y - this.turnBlendTarget.transform.eulerAngles.y;
                                if (turnAngle > 360 - turnAngle) {
                                    rotationOffset = 360;
                                    turnAngle = 360 - turnAngle;
                                } else {
                                    rotationOffset = 0;
                                }
                            } else {
                                turnAngle = this.turnBlendTarget.transform.eulerAngles.y - this.startRotation.y;
                                if (turnAngle > 360 - turnAngle) {
                                    rotationOffset = -360;
                                    turnAngle = 360 - turnAngle;
                                } else {
                                    rotationOffset = 0;
                                }
                            }

                            // Duration scales with the turn, so 20° at followRotationSpeed 1 lasts
                            // about 0.11 seconds.
                            this.totalRotationBlendTime = turnAngle / 180 * this.followRotationSpeed;
                        }
                        
                    } else {
                this.currentRotationBlendTime += Time.deltaTime;
            }

            // Guards the division below when the start and target yaws were equal and the planned
            // duration came out as zero.
            if (this.totalRotationBlendTime == 0) {
                this.totalRotationBlendTime = 0.01f;
            }

                this.normalizedRotationBlendTime = this.currentRotationBlendTime / this.totalRotationBlendTime;

                // The legacy formula re-reads the marker's current yaw every frame, so it follows
                // a moving target and the turn never ends by itself. The signed formula uses the
                // fixed followTurnAngle and resets once the blend passes 1, so the next frame
                // plans a new turn.
                if (followLegacyTurn) {
                    tempRotation.y = this.startRotation.y + (((this.turnBlendTarget.transform.eulerAngles.y + rotationOffset) - this.startRotation.y) * this.turnBlendCurve.Evaluate(this.normalizedRotationBlendTime));
                } else {
                    tempRotation.y = this.startRotation.y + (this.followTurnAngle * this.turnBlendCurve.Evaluate(this.normalizedRotationBlendTime));
                    if(this.normalizedRotationBlendTime > 1f) {
                        this.currentRotationBlendTime = 0f;
                        this.rotationStarted = false;
                        this.followTurnAngle = 0f;
                    }
                }
                // Only y is written into tempRotation in follow mode, so x and z keep whatever was
                // last stored in it, such as endRotation's values from an end turn.
                this.transform.eulerAngles = tempRotation;
            } else {
                this.currentRotationBlendTime = 0f;
                this.rotationStarted = false;
                this.followTurnAngle = 0f;
            }

        } else {

        // Pathfindinging path-animation 
        // This part deals with both walking to the endpoint in a linear equation, but also the deceleration and acceleration system (velocity)
        if (this.isWalking) {

            if (currentTime == 0) {
                this.currentWalkID = walkID;
            }

            // Deceleration runs alongside the walk. Once decelerationCurrentTime passes
            // decelerationTotalTime, the walk ends and the deceleration fields reset, though this
            // frame still advances the clock below.
            if (this.isStopping) {
                this.decelerationCurrentTime += Time.deltaTime;
                this.decelerationNormalizedTime = this.decelerationCurrentTime / this.decelerationTotalTime;
                if (this.decelerationCurrentTime > this.decelerationTotalTime) {
                    this.isWalking = false;
                    this.decelerationCurrentTime = 0f;
                    this.isStopping = false;
                    this.decelerationNormalizedTime = 0f;
                }
            }

            // The time step is scaled by walkSpeed and by decelerationCurve, sampled at the
            // deceleration progress, which stays 0 unless stopping. The curve's value at 0
            // therefore sets the normal pace, and its later values shape the slowdown.
            currentTime += Time.deltaTime * walkSpeed * decelerationCurve.Evaluate(decelerationNormalizedTime);

            // Example with totalTime 5 and a linear pathTime: at currentTime 2.5 the fraction is
            // 0.5 and the path is sampled at 2.5 seconds; an eased curve would give a different
            // sample time for the same clock.
            normalizedTime = currentTime / totalTime;
            normalizedTime = pathTime.Evaluate(normalizedTime) * totalTime;
            
            // The look target uses the same mapping rotationTimeOffset later on the clock, so it
            // lies just ahead along the path.
            rotationCurrentTime = currentTime + rotationTimeOffset;
            rotationNormalizedTime = rotationCurrentTime / totalTime;
            rotationNormalizedTime = pathTime.Evaluate(rotationNormalizedTime) * totalTime;
            // The blend clock advances on every walking frame, whether or not a turn is active; in
            // walk mode only WalkStart and RotationStart set it back to 0.
            currentRotationBlendTime += Time.deltaTime;
            normalizedRotationBlendTime = currentRotationBlendTime / totalRotationBlendTime;

            tempPosition.x = pathTrnX.Evaluate(normalizedTime);
            tempPosition.y = pathTrnY.Evaluate(normalizedTime);
            tempPosition.z = pathTrnZ.Evaluate(normalizedTime);

                    transform.position = tempPosition;
                    turnBlendTarget.transform.position = this.transform.position;
                    target = new Vector3(pathTrnX.Evaluate(rotationNormalizedTime), pathTrnY.Evaluate(rotationNormalizedTime), pathTrnZ.Evaluate(rotationNormalizedTime));
                        if (Vector3.Distance(this.transform.position, target) > minTurnBlendTargetDistance) {
                            turnBlendTarget.transform.LookAt(target, upVector);
                        } else {
                        // If we are close to the next target, don't look at it, but keep the last rotation so we don't spin as much
                    }

            // The three end-phase branches are exclusive and checked in order. In a waypoint walk
            // the last defaultFinalRotationPreStopTime seconds of curve time only request the next
            // stop, so neither the end rotation nor the per-frame turn runs there. The end
            // rotation applies only outside waypoint walks, and the ordinary turn runs otherwise,
            // only after RotationStart has set rotationReady.
            if (normalizedTime > totalTime - this.defaultFinalRotationPreStopTime && this.isWaypointManagerWalk == true) { // We need to prepare the next stop in the list (if its a waypoint list)
                    if (this.newWaypointManagerWaypointCalled == false) {
                        this.newWaypointManagerWaypointCalled = true; // We need this so we only call it once
                        if(this.GetComponent<PathFromCurveWaypointManager>()) {
                        this.GetComponent<PathFromCurveWaypointManager>().nextWaypointReady = true;
                    }
                    }
            } else if (normalizedTime > totalTime - this.defaultFinalRotationPreStopTime && this.useEndRotation == true) {

                        // we have an end rotation at the end of the map
                        if (!this.finalRotationStarted && !newWalkInitializing) {
                            // The end turn is planned once, on its first frame. It clears
                            // rotationReady, so ordinary turning needs another RotationStart.
                            this.finalRotationStarted = true;
                            this.rotationReady = false;

                            this.finalRotationStart = this.transform.eulerAngles.y;

                            // Same shorter-way rule as the per-frame turn. Example: yaw 20 with
                            // endRotation.y 300 gives 280, so the offset is -360 and the turn is
                            // 80°, running from 20 down to -60.
                            this.finalRotationTurnAngle = this.endRotation.y - this.finalRotationStart;
                            if (this.endRotation.y < this.finalRotationStart) {
                                this.finalRotationTurnAngle = this.finalRotationStart - this.endRotation.y;
                                if (this.finalRotationTurnAngle > 360 - this.finalRotationTurnAngle) {
                                    this.finalRotationOffset = 360;
                                    this.finalRotationTurnAngle = 360 - this.finalRotationTurnAngle;
                                } else {
                                    this.finalRotationOffset = 0;
                                }
                            } else {
                                this.finalRotationTurnAngle = this.endRotation.y - this.finalRotationStart;
                                if (this.finalRotationTurnAngle > 360 - this.finalRotationTurnAngle) {
                                    this.finalRotationOffset = -360;
                                    this.finalRotationTurnAngle = 360 - this.finalRotationTurnAngle;
                                } else {
                                    this.finalRotationOffset = 0;
                                }
                            }

                            // Set how long the transition time should be dependent on turn angle
                            this.totalFinalRotationBlendTime = this.finalRotationTurnAngle / 180 * this.defaultTotalFinalRotationBlendTime;
                            // also update the prestop time
                            this.finalRotationPreStopTime = this.finalRotationTurnAngle /180 * this.defaultFinalRotationPreStopTime;

                            // The blend clock starts negative when the turn is shorter than 180°,
                            // which holds back the visible turn. Example: a 90° end turn lasts 0.5
                            // seconds and gets a pre-stop of 0.25, so the clock starts at -0.25
                            // and the normalized progress stays below zero for the first 0.25
                            // seconds.
                            if(this.finalRotationPreStopTime < this.defaultFinalRotationPreStopTime) {
                                this.currentFinalRotationBlendTime = 0f - (this.defaultFinalRotationPreStopTime - this.finalRotationPreStopTime);
                            } else {
                                this.currentFinalRotationBlendTime = 0f;
                            }

                            // A zero-degree end turn would otherwise divide by zero below.
                            if (this.totalFinalRotationBlendTime == 0) {
                                this.totalFinalRotationBlendTime = 0.0001f;
                            }
                        } else {
                            currentFinalRotationBlendTime += Time.deltaTime;
                        }

                        normalizedFinalRotationBlendTime = currentFinalRotationBlendTime / totalFinalRotationBlendTime;

                        // Starting from endRotation sets x and z to their end values at once; only
                        // y is blended.
                        tempRotation = this.endRotation;
                        tempRotation.y = this.finalRotationStart + ((this.endRotation.y + finalRotationOffset - this.finalRotationStart) * finalTurnBlendCurve.Evaluate(normalizedFinalRotationBlendTime));
                        this.transform.eulerAngles = tempRotation;

                    } else if (rotationReady && Vector3.Distance(this.transform.position, target) > minTurnBlendTargetDistance) {

                    // Planned once per turn and frozen in startRotation, tempRotationTurnAngle and
                    // tempRotationFinalOffset. The duration is 2 seconds per 180°, so a 45° turn
                    // lasts 0.5 seconds.
                    if (!rotationStarted) {
                        this.rotationStarted = true;
                        tempRotationTurnAngle = 0;
                        tempRotationFinalOffset = 0;

                        // Calculate rotation angle (final y angle)
                        startRotation = this.transform.eulerAngles;
                        if (this.turnBlendTarget.transform.eulerAngles.y < startRotation.y) {
                            tempRotationTurnAngle = startRotation.y - this.turnBlendTarget.transform.eulerAngles.y;
                            if (tempRotationTurnAngle > 360 - tempRotationTurnAngle) {
                                tempRotationFinalOffset = 360;
                                tempRotationTurnAngle = 360 - tempRotationTurnAngle;
                            } else {
                                tempRotationFinalOffset = 0;
                            }
                        } else {
                            tempRotationTurnAngle = this.turnBlendTarget.transform.eulerAngles.y - startRotation.y;
                            if (tempRotationTurnAngle > 360 - tempRotationTurnAngle) {
                                tempRotationFinalOffset = -360;
                                tempRotationTurnAngle = 360 - tempRotationTurnAngle;
                            } else {
                                tempRotationFinalOffset = 0;
                            }
                        }
                        if (startRotation.y == this.turnBlendTarget.transform.eulerAngles.y) {
                            tempRotationFinalOffset = 0;
                        }
                        // Set how long the transition time should be dependent on turn angle
                        totalRotationBlendTime = ((tempRotationTurnAngle / 180) * defaultTotalRotationBlendTime);
                        if(totalRotationBlendTime < 0f) {
                            totalRotationBlendTime = totalRotationBlendTime * -1f;
                        }

                    } else {
                        currentRotationBlendTime += Time.deltaTime;
                    }

                    if (totalRotationBlendTime == 0) {
                        totalRotationBlendTime = 0.01f;
                    }

                    normalizedRotationBlendTime = currentRotationBlendTime / totalRotationBlendTime;

                    // The target yaw is re-read each frame, so a moving look-ahead point keeps
                    // bending the turn while the chosen offset stays fixed.
                    tempRotation.y = this.startRotation.y + (((this.turnBlendTarget.transform.eulerAngles.y + tempRotationFinalOffset) - this.startRotation.y) * this.turnBlendCurve.Evaluate(this.normalizedRotationBlendTime));
                    this.transform.eulerAngles = tempRotation;
            }

                // Walks outside the waypoint manager end by time: after the end of the curve, plus
                // room for the end turn. Example: totalTime 5, an end turn of 0.5 seconds,
                // walkSpeed 1 and a pre-stop of 0.25 end once currentTime passes 5 + 0.5 + 0.2 -
                // 0.25 = 5.45. Without an end rotation these two values stay at their defaults or
                // at what the last end turn set. A walk that is decelerating, or whose walkID
                // changed since it began, is not ended here.
                if (currentTime > totalTime + ((totalFinalRotationBlendTime * walkSpeed) + 0.2) - finalRotationPreStopTime && walkID == currentWalkID && !isStopping && !isWaypointManagerWalk) {
                        // if we have a final rotation, we need to wait for that to complete before we stop walking.

                        this.isWalking = false;
                        this.finalRotationStarted = false;

                    if (this.useEndRotation) {
                        transform.eulerAngles = endRotation;
                    }
                }
            // Second chance to request the next waypoint once the clock passes totalTime, if the
            // pre-stop check above has not made the request; the flag keeps it to one request per
            // walk.
            if (currentTime > totalTime && isWaypointManagerWalk == true && this.newWaypointManagerWaypointCalled == false) {
                this.newWaypointManagerWaypointCalled = true;
                if (this.GetComponent<PathFromCurveWaypointManager>()) {
                    Debug.Log("Calling Next waypoint on the list");
                    this.GetComponent<PathFromCurveWaypointManager>().nextWaypointReady = true;
                }
            }
        }
        }
    }

    public void Stop () {

    }

    /// <summary>
    /// Sets the length directly and halts the walk, clearing rotationReady and any end turn.
    /// WalkStart overwrites totalTime from newTotalTime, so this value only lasts until then.
    /// </summary>
    public void SetTotalTime (float inTotalTime) {
        this.rotationReady = false;
        this.isWalking = false;
        this.finalRotationStarted = false;
        this.totalTime = inTotalTime;
    }

    public void SetWalkSpeed(float inWalkSpeed) {
        this.walkSpeed = inWalkSpeed;
    }

    /// <summary>
    /// Begins a walk on the pending curves, so callers fill newPathTrnX/Y/Z and newTotalTime first.
    /// All clocks and turn flags reset, and the pending curves are copied into the playing ones and
    /// replaced with empty curves. A second WalkStart without refilling them gets an empty path.
    /// </summary>
    public void WalkStart (float inWalkSpeed) {
        this.isStopping = false;
        this.decelerationCurrentTime = 0f;
        this.currentKey = 1;
        this.currentTime = 0;
        this.currentRotationBlendTime = 0;
        this.rotationStarted = false;
        this.rotationReady = false;
        this.finalRotationStarted = false;
        this.totalTime = newTotalTime;
        this.walkSpeed = inWalkSpeed;
        this.newWalkInitializing = false;
        this.walkInterupted = false;
        this.newWaypointManagerWaypointCalled = false;

        pathTrnX = new AnimationCurve(newPathTrnX.keys);
        pathTrnY = new AnimationCurve(newPathTrnY.keys);
        pathTrnZ = new AnimationCurve(newPathTrnZ.keys);

        newPathTrnX = new AnimationCurve();
        newPathTrnY = new AnimationCurve();
        newPathTrnZ = new AnimationCurve();

        this.isWalking = true;
    }

    /// <summary>
    /// Ends the walk at once and moves the clock past the end of the path and the end turn. With
    /// teleportToEnd the object jumps to endPosition, and to endRotation when that is enabled, with
    /// LegAnimator disabled around the jump. All coroutines on ClickCharacterNavMeshController are
    /// stopped, and a head-look controller not in targeting status goes back to its default target.
    /// </summary>
    public void WalkStop(bool teleportToEnd) {
        this.isWalking = false;
        this.isStopping = false;
        this.finalRotationStarted = false;
        this.currentTime = totalTime + totalFinalRotationBlendTime;

        if(this.GetComponent<LegAnimator>() != null && teleportToEnd) {
            this.GetComponent<LegAnimator>().enabled = false;
        }
        if (this.GetComponent<ClickCharacterNavMeshController>() != null) {
            this.GetComponent<ClickCharacterNavMeshController>().StopAllCoroutines();
        }
        if ((this.GetComponent<HeadLookControllerAdvanced>() != null) && (this.GetComponent<HeadLookControllerAdvanced>().isStatusTargeting() == false) ){
            this.GetComponent<HeadLookControllerAdvanced>().targetObject = this.GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
        }

        if (teleportToEnd == true) {
            if (this.useEndRotation) {
                this.transform.eulerAngles = endRotation;
            }
            this.transform.position = endPosition;

            if (this.GetComponent<LegAnimator>() != null && teleportToEnd) {
                this.GetComponent<LegAnimator>().enabled = true;
            }
        }

    }

    /// <summary>
    /// Arms the walk-mode turn by setting rotationReady, which lets Update's turn branch run. The
    /// length is defaultTotalRotationBlendTime unless the current totalRotationBlendTime would run
    /// past totalTime; then it is trimmed to the time left, e.g. totalTime 5 at currentTime 4 gives
    /// 1 second. If rotationStarted is still false, Update replaces this length and startRotation
    /// with its own angle-based values when the turn begins.
    /// </summary>
    public void RotationStart() {
        startRotation = transform.eulerAngles;    
        currentRotationBlendTime = 0f;

        if ((currentTime + totalRotationBlendTime) > totalTime)
        {
            totalRotationBlendTime = totalTime - currentTime;
        }
        else
        {
            totalRotationBlendTime = defaultTotalRotationBlendTime;
        }

        if(totalRotationBlendTime == 0) {
            totalRotationBlendTime = 0.0001f; 
        }

        rotationReady = true;

    }

    /// <summary>
    /// Starts recording and replaying a followed probe. The curves are emptied and the clock starts
    /// at minus inDelay, so playback runs inDelay plus recordingPlaybackDelay seconds behind the
    /// recording. totalTime is made very large, and xaitProbeObj must be set before the next
    /// Update.
    /// </summary>
    public void FollowStart (float inDelay) {
        this.rotationReady = false;
        this.finalRotationStarted = false;
        this.currentTime = inDelay * -1f; //increase when target position is updated
        this.recordingTime = 0;
        this.recordingWaitTime = this.recordingInterval; // so we record the first position on next frame after follow
        this.totalTime = 10000f; // basically an endless loop, because we follow a target this could be a live thing
        this.pathTrnX = new AnimationCurve();
        this.pathTrnY = new AnimationCurve();
        this.pathTrnZ = new AnimationCurve();

        this.isFollowing = true;
        this.isWalking = true;
    }

    /// <summary>
    /// Resumes following without clearing the recorded curves or the clocks, so playback continues
    /// from where it was.
    /// </summary>
    public void FollowReStart(float inDelay) {
        this.rotationReady = false;
        this.finalRotationStarted = false;
        this.recordingWaitTime = 0 ; // so we record the first position on next frame after follow
        this.totalTime = 10000f; // basically an endless loop, because we follow a target this could be a live thing

        this.isFollowing = true;
        this.isWalking = true;
    }

    /// <summary>
    /// Halts both modes; the recorded curves stay in place.
    /// </summary>
    public void FollowStop () {
        this.isWalking = false;
        this.finalRotationStarted = false;
        this.isFollowing = false;
    }

    /// <summary>
    /// Keeps isWalking set while clearing isFollowing, so the next Update runs the walk branch on
    /// the curves recorded while following, with whatever totalTime is set (10000 after following).
    /// </summary>
    public void FollowStopChangeDirection() {
        this.isWalking = true;
        this.finalRotationStarted = false;
        this.isFollowing = false;
    }



    /// <summary>
    /// HELPER FUNCTIONS
    /// </summary>
    public float getAngle(Vector3 inVector) {
        // Unsigned angle, 0 to 180 degrees, between the walker's forward direction and the
        // direction to inVector; left and right give the same value.
        Vector3 endVector = inVector - this.transform.position;
        return Vector3.Angle(this.transform.forward, endVector);
    }

    /// <summary>
    /// Reads keys currentKey-1, currentKey and currentKey+1 of the playing curves, so each curve
    /// needs at least currentKey+2 keys, and places the three waypoint markers at them. It needs
    /// the markers that Start creates.
    /// </summary>
    public void getNextWaypoint() {

        waypoint = new Vector3(pathTrnX[currentKey].value, pathTrnY[currentKey].value, pathTrnZ[currentKey].value);

        waypointTarget.transform.position = waypoint;
        previousWaypointTarget.transform.position = new Vector3(pathTrnX[currentKey-1].value, pathTrnY[currentKey-1].value, pathTrnZ[currentKey-1].value);
        nextWaypoint = new Vector3(pathTrnX[currentKey + 1].value, pathTrnY[currentKey + 1].value, pathTrnZ[currentKey + 1].value);
        nextWaypointTarget.transform.position = nextWaypoint;

        // After this chain the waypoint marker faces along the incoming segment from the previous
        // point, because its LookAt toward the next point is overwritten; the next marker keeps
        // the outgoing heading.
        waypointTarget.transform.LookAt(nextWaypoint, upVector);
        nextWaypointTarget.transform.rotation = waypointTarget.transform.rotation;
        previousWaypointTarget.transform.LookAt(waypoint, upVector);
        waypointTarget.transform.rotation = previousWaypointTarget.transform.rotation;

        // waypointAngle is therefore the bend at the waypoint: 0 on a straight line, 90 at a
        // right-angle corner.
        targetDir = nextWaypointTarget.transform.position - waypointTarget.transform.position;
        waypointAngle = Vector3.Angle(waypointTarget.transform.forward, targetDir);
    }

    /// <summary>
    /// Returns the first pending-path key at least 1 unit from the walker, or the last key if all
    /// are closer. The pending curves must hold at least one key, and the Y and Z curves at least
    /// as many keys as X.
    /// </summary>
    public Vector3 getFirstNewWaypoint() {

        int i =0;
        Vector3 tempVector = new Vector3(newPathTrnX[i].value, newPathTrnY[i].value, newPathTrnZ[i].value);
        while(Vector3.Distance(this.transform.position, tempVector) < 1f && i < newPathTrnX.length - 1) {
            i++;
            tempVector = new Vector3(newPathTrnX[i].value, newPathTrnY[i].value, newPathTrnZ[i].value);
        }

        return tempVector;

    }

    /// <summary>
    /// Same shortest-way rule that Update's turns use, returned instead of stored. turnAngle is the
    /// size of the turn, 0 to 180 degrees for yaws in 0 to 360, and rotationOffset is 0, 360 or
    /// -360 to add to the end yaw. Example: start 10 and end 350 give 340, so turnAngle is 20 and
    /// the offset is -360, a blend from 10 to -10.
    /// </summary>
    public PathFromCurveControllerRotation getRotationAngle(Vector3 inStartRotation, Vector3 inEndRotation) {
        PathFromCurveControllerRotation tempAngle = new PathFromCurveControllerRotation();

            tempAngle.turnAngle = 0;
            tempAngle.rotationOffset = 0;

            if (inEndRotation.y < inStartRotation.y) {
                tempAngle.turnAngle = inStartRotation.y - inEndRotation.y;
                if (tempAngle.turnAngle > 360 - tempAngle.turnAngle) {
                    tempAngle.rotationOffset = 360;
                    tempAngle.turnAngle = 360 - tempAngle.turnAngle;
               } else {
                    tempAngle.rotationOffset = 0;
                }
        } else {
                tempAngle.turnAngle = inEndRotation.y - inStartRotation.y;
                if (tempAngle.turnAngle > 360 - tempAngle.turnAngle) {
                    tempAngle.rotationOffset = -360;
                    tempAngle.turnAngle = 360 - tempAngle.turnAngle;
                } else {
                    tempAngle.rotationOffset = 0;
                }
            }

        return tempAngle;
    }
}

/// <summary>
/// Waypoint manager.
/// Used to switch between lists of points, so we can choose to use another bit of set curved paths seperated out by spawn points and stopsigns
/// </summary>

public class PathFromCurveWaypointManager : MonoBehaviour {
    public bool useWaypointManager;
    /// <summary>
    /// Request flag, set by PathFromCurveController near the end of a waypoint walk or by the stuck
    /// check below. LateUpdate consumes it and clears it when it starts the next walk.
    /// </summary>
    public bool nextWaypointReady;

    // Calculate distance changed to determine stuck situations
    public GameObject waypointGroup;
    /// <summary>
    /// Used only by Start, to find waypointGroup by object name when none is assigned.
    /// </summary>
    public string waypointGroupName;
    public bool waypointGroupInitialized;
    /// <summary>
    /// Index of the next waypoint to send; it wraps to 0 after the last.
    /// </summary>
    public int waypointListIndex;
    public List<Transform> waypointList;
    /// <summary>
    /// While true, the controller's Update skips moving and the stuck timer keeps its value.
    /// </summary>
    public bool walkPaused = false;

    private Vector3 oldPosition;
    private Vector3 newPosition;
    private float tempChange;
    private float distanceChanged;

    public float timeStopped = 0f;
    public int stuckCounter = 0;
    /// <summary>
    /// Seconds without any movement before a waypoint is forced; stuckCounter counts how often that
    /// happened.
    /// </summary>
    public float maxTimeStopped = 3.0f;

    void Start() {

        // Seeding oldPosition keeps the first LateUpdate from measuring against the origin.
        oldPosition = transform.position;
        if (this.waypointGroup == null && this.waypointGroupName != null && !this.waypointGroupName.Equals(string.Empty)) {
            this.waypointGroup = GameObject.Find(this.waypointGroupName);
        }
    }

    void LateUpdate() {

        // The list is built once, on the first LateUpdate that sees a group.
        // GetComponentsInChildren returns the group and every descendant, grandchildren included,
        // and any transform named like the group is left out, which drops the group itself.
        // Changes to the group after that are not picked up.
        if (this.waypointGroup != null && !this.waypointGroupInitialized) {
            this.waypointGroupInitialized = true;
            this.waypointList.Clear();

            Transform[] wpList = this.waypointGroup.transform.GetComponentsInChildren<Transform>();

            foreach (Transform tmpTransform in wpList) {
                if (!tmpTransform.name.Equals(this.waypointGroup.name)) {
                    this.waypointList.Add(tmpTransform);
                }
            }
        }

        // Distance moved since the last LateUpdate. Any nonzero movement resets the stuck timer,
        // and a frame with exactly zero movement adds to it unless the walk is paused.
        newPosition = transform.position;
        tempChange = Vector3.Distance(newPosition, oldPosition);
        if (tempChange < 0) { tempChange = tempChange * -1; }
        distanceChanged = tempChange;
        oldPosition = newPosition;

        // Update stuck time; moving again starts the count afresh
        if (distanceChanged == 0 && !walkPaused) {
            timeStopped += Time.deltaTime;
        } else if (distanceChanged > 0) {
            timeStopped = 0;
        }
        // After maxTimeStopped seconds standing still (3 by default), the next waypoint is forced
        // even if the current walk has not finished.
        if (timeStopped > maxTimeStopped) {
            this.nextWaypointReady = true;
            this.stuckCounter += 1;
            timeStopped = 0;
        }

        // With an empty list the request stays set and is served once the list fills. LateUpdate
        // runs after every Update in the frame, so a request the controller raises in this frame
        // is acted on in the same frame.
        if (this.nextWaypointReady && this.waypointList.Count > 0) {
            this.nextWaypointReady = false;
            // Waypoint walks turn off autowalk and the end rotation, and mark the walk so the
            // controller requests the following waypoint itself near the end.
            this.GetComponent<PathFromCurveController>().isAutowalk = false;
            this.GetComponent<PathFromCurveController>().useEndRotation = false;
            this.GetComponent<PathFromCurveController>().isWaypointManagerWalk = true;

            // The previous walk preparation is stopped first, so only one runs. This requires
            // NPCNavMeshController.
            GetComponent<NPCNavMeshController>().StopCoroutine("PrepareToWalk");
            // StopCoroutine by name only stops coroutines started by name, which is how this call
            // starts them, so at most one preparation runs. The waypoint's position is read now,
            // so moving the waypoint later does not change this walk.
            GetComponent<NPCNavMeshController>().StartCoroutine("PrepareToWalk", this.waypointList[this.waypointListIndex].position);
            // Wraps to 0 after the last entry, so the waypoints loop forever.
            this.waypointListIndex += 1;
            if(this.waypointListIndex >= this.waypointList.Count) {
                this.waypointListIndex = 0;
            }
        }
    }
}
