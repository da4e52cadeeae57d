/*
 * Moves a PanCamera's inner gate from a start position to a goal over the event's duration. Play
 * finds the camera by name if needed, fixes the real start and goal, and resets the timer.
 * UpdateState then moves the gate each frame, either by straight interpolation or by three
 * per-axis animation curves, and Stop clears the flag UpdateState waits on. Custom positions are
 * scaled per axis by the interface manager's camera gate multiplier, while the automatic start and
 * the original gate position are used as returned.
 */
using UnityEngine;
using Melnoro.Ui;
using Melnoro.LogicManager;

public class MoveCameraGateEvent : GameEvent
{

		public bool muteEvent = false;
		public PanCamera panCamera;
		public string panCameraName;
		public bool autoSetStartPosition = true;
		public Vector3 startPosition;
		public Vector3 goalPosition;
		public bool returnToOriginalPosition = false;
		public bool useGateAnimationCurves = false;
		public MoveCameraGateEventGateAnimationCurves gateAnimationCurves;
		/// <summary>
		/// Set by Play only when the camera has an inner gate; while it is false, UpdateState and
		/// Stop leave the gate alone.
		/// </summary>
		private bool cameraFound = false;
		private float currentTime;
		private float normalizedTime;
		private float totalTime;

		//A privae IInterfaceManager to get the CameraGateMultiplier position for later lerping
		private IInterfaceManager interfaceManager;
		private Vector3 actualStartPosition;
		private Vector3 actualGoalPosition;

		//Called when a version or new object is loaded
		//Updates name strings
		public override void Reload ()
		{
				if (panCamera && panCamera.name != panCameraName) {
						panCameraName = panCamera.name;
				}
		}

		public override void Play ()
		{
				if (!muteEvent) {
						//Find props
						if (!panCamera && GameObject.Find (panCameraName) != null) {
								panCamera = GameObject.Find (panCameraName).GetComponent<PanCamera> ();
						}
						if (panCamera != null && panCamera.HasInnerGate ()) {
								if (interfaceManager == null) {
										// Fetched on the first play that finds a gate and reused
										// after that.
										interfaceManager = LogicManager.InterfaceManager;
								}
								Vector3 multiplier = interfaceManager.GetCameraGateMultiplier ();
								if (autoSetStartPosition) {
										actualStartPosition = panCamera.GetInnerGatePosition ();
								} else {
										//Apply CameraGateMultiplier to custom start/goal position
										actualStartPosition = new Vector3 (startPosition.x * multiplier.x, startPosition.y * multiplier.y, startPosition.z * multiplier.z);
								}
								if (returnToOriginalPosition) {
										actualGoalPosition = panCamera.GetOriginalGatePosition ();
								} else {
										actualGoalPosition = new Vector3 (goalPosition.x * multiplier.x, goalPosition.y * multiplier.y, goalPosition.z * multiplier.z);
								}
								//Set up timers
								currentTime = 0;
								// The event's duration in seconds; normalized time is currentTime
								// divided by this.
								totalTime = (float)duration.TotalSeconds;
								cameraFound = true;

						}

				}
				base.Play ();
		}

		public override void UpdateState ()
		{
				if (cameraFound) {
						currentTime += Time.deltaTime;
						Vector3 newPosition;
						if (useGateAnimationCurves) {
								if (time.TotalMilliseconds > 0) {
										// For example, with a 2 second duration and 0.5 seconds
										// elapsed this is 0.25, and each curve's value at that
										// point sets how far along its own axis the gate has
										// moved.
										normalizedTime = currentTime / totalTime;
										newPosition.x = actualStartPosition.x + (actualGoalPosition.x - actualStartPosition.x) * gateAnimationCurves.XCurve.Evaluate (normalizedTime);
										newPosition.y = actualStartPosition.y + (actualGoalPosition.y - actualStartPosition.y) * gateAnimationCurves.YCurve.Evaluate (normalizedTime);
										newPosition.z = actualStartPosition.z + (actualGoalPosition.z - actualStartPosition.z) * gateAnimationCurves.ZCurve.Evaluate (normalizedTime);
										panCamera.SetInnerGatePosition (newPosition);
								}
						} else {
								//Lerp
								newPosition = Vector3.Lerp (actualStartPosition, actualGoalPosition, currentTime / totalTime);
								//Apply the new gate position
								panCamera.SetInnerGatePosition (newPosition);
						}
				}
		}

		public override void Stop ()
		{
				// Only curve mode snaps to the end value, and only on a gate Play found. In lerp
				// mode the gate stays where the last frame put it.
				if (useGateAnimationCurves && cameraFound) {
						normalizedTime = 1f;
						Vector3 newPosition;
						newPosition.x = actualStartPosition.x + (actualGoalPosition.x - actualStartPosition.x) * gateAnimationCurves.XCurve.Evaluate (normalizedTime);
						newPosition.y = actualStartPosition.y + (actualGoalPosition.y - actualStartPosition.y) * gateAnimationCurves.YCurve.Evaluate (normalizedTime);
						newPosition.z = actualStartPosition.z + (actualGoalPosition.z - actualStartPosition.z) * gateAnimationCurves.ZCurve.Evaluate (normalizedTime);
						panCamera.SetInnerGatePosition (newPosition);
				}
				// Cleared so UpdateState stops moving the gate.
				cameraFound = false;
				base.Stop ();
		}
}
