using UnityEngine;

/// <summary>
/// One bending segment of HeadLookControllerAdvanced: a bone (head, neck or spine) that turns
/// toward the target within its limits. The default* values are captured at Start so that
/// HeadControllerEvent can restore them.
/// </summary>
[System.Serializable]
public class HeadLookControllerAdvancedSegment
{
	public Transform firstTransform;
	/// <summary>Degrees of target angle ignored before the bone starts to follow.</summary>
	public float thresholdAngleDifference = 0f;
	/// <summary>Share of the remaining angle taken by this bone.</summary>
	public float bendingMultiplier = 0.6f;
	/// <summary>The bone never lags the target by more than this many degrees.</summary>
	public float maxAngleDifference = 30f;
	/// <summary>Largest turn of the bone away from the body, in degrees.</summary>
	public float maxBendingAngle = 80f;
	/// <summary>How fast the bone's angles follow the wanted angles.</summary>
	public float responsiveness = 5f;

	[System.NonSerialized] public float defaultThresholdAngleDifference;
	[System.NonSerialized] public float defaultMaxAngleDifference;
	[System.NonSerialized] public float defaultMaxBendingAngle;

	[System.NonSerialized] public float angleH;
	[System.NonSerialized] public float angleV;
}

/// <summary>
/// Procedural head look, after the public HeadLookController sample: after animation (LateUpdate)
/// each segment's bone is turned toward targetObject within its limits, blended in by effect.
/// The status (Idle, Targeting, WalkTargeting) tells the walk controllers whether a scripted
/// target is set (Targeting) that a walk must not replace.
/// </summary>
public class HeadLookControllerAdvanced : MonoBehaviour {
	public HeadLookControllerAdvancedSegment[] segments;

	public GameObject targetObject;
	public GameObject defaultTargetObject;
	/// <summary>While false (or without a target) the bones ease back to their animated pose.</summary>
	public bool useTargetObject = true;

	/// <summary>Weight of the look over the animated pose, 0..1.</summary>
	public float effect = 1f;
	/// <summary>Scales every segment's responsiveness.</summary>
	public float speedMultiplier = 1f;

	/// <summary>
	/// Current horizontal angle of the first segment from the body's forward, in degrees; negative
	/// when the head is turned to the left. The walk controllers turn the body the same way.
	/// </summary>
	[System.NonSerialized] public float currentDir;

	enum Status { Idle, Targeting, WalkTargeting }
	Status status = Status.Idle;

	void Start()
	{
		if (defaultTargetObject == null)
			defaultTargetObject = targetObject;
		if (segments == null)
			return;
		foreach (HeadLookControllerAdvancedSegment segment in segments)
		{
			segment.defaultThresholdAngleDifference = segment.thresholdAngleDifference;
			segment.defaultMaxAngleDifference = segment.maxAngleDifference;
			segment.defaultMaxBendingAngle = segment.maxBendingAngle;
		}
	}

	public void setStatusIdle()
	{
		status = Status.Idle;
	}

	public void setStatusTargeting()
	{
		status = Status.Targeting;
	}

	public void setStatusWalkTargeting()
	{
		status = Status.WalkTargeting;
	}

	public bool isStatusTargeting()
	{
		return status == Status.Targeting;
	}

	void LateUpdate()
	{
		if (segments == null || Time.deltaTime == 0f)
			return;

		Vector3 referenceUpDir = transform.up;
		Vector3 referenceLookDir = transform.forward;
		bool hasTarget = useTargetObject && targetObject != null;

		for (int i = 0; i < segments.Length; i++)
		{
			HeadLookControllerAdvancedSegment segment = segments[i];
			if (segment.firstTransform == null)
				continue;

			float hAngle = 0f;
			float vAngle = 0f;
			Vector3 lookDir = hasTarget ? targetObject.transform.position - segment.firstTransform.position : Vector3.zero;
			if (lookDir.sqrMagnitude > 0.000001f)
			{
				// Wanted angles from the body's forward: around its up axis, then up or down.
				hAngle = AngleAroundAxis(referenceLookDir, lookDir, referenceUpDir);
				Vector3 rightOfTarget = Vector3.Cross(referenceUpDir, lookDir);
				Vector3 lookDirInPlane = lookDir - Project(lookDir, referenceUpDir);
				vAngle = AngleAroundAxis(lookDirInPlane, lookDir, rightOfTarget);

				// Threshold, bending share and largest lag, then the bending limit.
				float hAngleThr = Mathf.Max(0f, Mathf.Abs(hAngle) - segment.thresholdAngleDifference) * Mathf.Sign(hAngle);
				float vAngleThr = Mathf.Max(0f, Mathf.Abs(vAngle) - segment.thresholdAngleDifference) * Mathf.Sign(vAngle);
				hAngle = Mathf.Max(Mathf.Abs(hAngleThr) * Mathf.Abs(segment.bendingMultiplier), Mathf.Abs(hAngle) - segment.maxAngleDifference) * Mathf.Sign(hAngle) * Mathf.Sign(segment.bendingMultiplier);
				vAngle = Mathf.Max(Mathf.Abs(vAngleThr) * Mathf.Abs(segment.bendingMultiplier), Mathf.Abs(vAngle) - segment.maxAngleDifference) * Mathf.Sign(vAngle) * Mathf.Sign(segment.bendingMultiplier);
				hAngle = Mathf.Clamp(hAngle, -segment.maxBendingAngle, segment.maxBendingAngle);
				vAngle = Mathf.Clamp(vAngle, -segment.maxBendingAngle, segment.maxBendingAngle);
			}

			float blend = Mathf.Clamp01(Time.deltaTime * segment.responsiveness * speedMultiplier);
			segment.angleH = Mathf.Lerp(segment.angleH, hAngle, blend);
			segment.angleV = Mathf.Lerp(segment.angleV, vAngle, blend);
			if (i == 0)
				currentDir = segment.angleH;

			// The turn from the body's forward to the smoothed look direction, laid over the
			// animated pose of the bone and weighted by effect.
			Vector3 referenceRightDir = Vector3.Cross(referenceUpDir, referenceLookDir);
			Vector3 smoothedDir = Quaternion.AngleAxis(segment.angleH, referenceUpDir) * (Quaternion.AngleAxis(segment.angleV, referenceRightDir) * referenceLookDir);
			Quaternion turn = Quaternion.FromToRotation(referenceLookDir, smoothedDir);
			Quaternion animated = segment.firstTransform.rotation;
			segment.firstTransform.rotation = Quaternion.Slerp(animated, turn * animated, Mathf.Clamp01(effect));
		}
	}

	static Vector3 Project(Vector3 vector, Vector3 onNormal)
	{
		float sqrMag = onNormal.sqrMagnitude;
		if (sqrMag < 0.000001f)
			return Vector3.zero;
		return onNormal * (Vector3.Dot(vector, onNormal) / sqrMag);
	}

	/// <summary>
	/// Signed angle from dirA to dirB around axis, both projected onto the plane of the axis.
	/// </summary>
	static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
	{
		dirA = dirA - Project(dirA, axis);
		dirB = dirB - Project(dirB, axis);
		float angle = Vector3.Angle(dirA, dirB);
		return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0f ? -1f : 1f);
	}
}
