using UnityEngine;

/// <summary>
/// Debug preview of a TransformWithCurveEvent's path, spawned from DynamicLoad/Tools/PathVisualizer.
/// The engine draws such debug lines only in its editor, which this build does not have, so the
/// preview only holds the event it tracks.
/// </summary>
public class PathVisualizer : MonoBehaviour
{
	public TransformWithCurveEvent trackingEvent;
}
