using UnityEngine;

/// <summary>
/// Debug preview of a TransformWithCurveEvent's path, spawned from DynamicLoad/Tools/PathVisualizer.
/// Each frame it draws the move from the start captured at play to the marker, sampled at the
/// event's markerCount points along its weight curves, in the event's path color.
/// </summary>
public class PathVisualizer : MonoBehaviour
{
	public TransformWithCurveEvent trackingEvent;

	void Update()
	{
		if (trackingEvent == null || trackingEvent.transformMarker == null || trackingEvent.pathVisualizer == null)
		{
			return;
		}
		TransformWithCurveEventPathVisualizer settings = trackingEvent.pathVisualizer;
		int count = Mathf.Max(settings.markerCount, 1);
		Vector3 previous = PathPoint(0.0f);
		for (int i = 1; i <= count; i++)
		{
			Vector3 point = PathPoint((float)i / count);
			Debug.DrawLine(previous, point, settings.pathColor);
			// Every largeMarkerEvery-th point gets the large tick.
			bool large = settings.largeMarkerEvery > 0 && i % settings.largeMarkerEvery == 0;
			Debug.DrawLine(point, point + Vector3.up * (large ? settings.largeMarkerScale : settings.smallMarkerScale), settings.pathColor);
			previous = point;
		}
	}

	/// <summary>
	/// The position the event puts its object at for a normalized time, as its SetPositionRotation
	/// computes it, raised by the vertical offset.
	/// </summary>
	Vector3 PathPoint(float t)
	{
		Vector3 start = trackingEvent.startPosition;
		Vector3 end = trackingEvent.transformMarker.transform.position;
		Vector3 point;
		point.x = start.x + (end.x - start.x) * trackingEvent.TrnXWeightCurve.Evaluate(t);
		point.y = start.y + (end.y - start.y) * trackingEvent.TrnYWeightCurve.Evaluate(t);
		point.z = start.z + (end.z - start.z) * trackingEvent.TrnZWeightCurve.Evaluate(t);
		TransformWithCurveEventAdditiveTranslation add = trackingEvent.AddTrnWeightCurves;
		if (add != null)
		{
			point.x += Evaluate(add.AddTrnXWeightCurve, t);
			point.y += Evaluate(add.AddTrnYWeightCurve, t);
			point.z += Evaluate(add.AddTrnZWeightCurve, t);
		}
		point.y += trackingEvent.pathVisualizer.verticalOffset;
		return point;
	}

	static float Evaluate(AnimationCurve curve, float t)
	{
		return curve != null ? curve.Evaluate(t) : 0.0f;
	}
}
