using UnityEngine;

/// <summary>
/// Holds the walk curves shared by every walking character. One instance, named "WalkManager",
/// is loaded from Resources "DynamicLoad/Tools/WalkManager"; the prefab's curves replace these
/// defaults.
/// </summary>
public class WalkManager : MonoBehaviour
{
	/// <summary>
	/// Turn on the spot before a walk, normalised time to turn share.
	/// </summary>
	public AnimationCurve turnCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

	/// <summary>
	/// Path progress from a standstill: normalised time to path share, easing in and out.
	/// </summary>
	public AnimationCurve pathTime = AnimationCurve.EaseInOut(0, 0, 1, 1);

	/// <summary>
	/// Path progress when the character is already walking: no ease in, ease out at the end.
	/// </summary>
	public AnimationCurve isWalkingPathTime = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 0, 0));

	/// <summary>
	/// Blend of the heading toward the look-ahead point while walking.
	/// </summary>
	public AnimationCurve turnBlendCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

	/// <summary>
	/// Blend of the final turn to the end rotation.
	/// </summary>
	public AnimationCurve finalTurnBlendCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

	/// <summary>
	/// Speed factor while starting to walk.
	/// </summary>
	public AnimationCurve accelerationCurve = AnimationCurve.Linear(0, 0, 1, 1);

	/// <summary>
	/// Speed factor over a stop: 1 while walking (time 0), down to 0 when stopped (time 1).
	/// </summary>
	public AnimationCurve decelerationCurve = AnimationCurve.EaseInOut(0, 1, 1, 0);
}
