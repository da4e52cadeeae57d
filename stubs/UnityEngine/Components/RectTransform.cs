// Part of the engine stand-in: RectTransform (centred anchors and pivot) and CanvasGroup.
namespace UnityEngine
{
	/// <summary>Anchors and pivot stay at the parent's centre, so the anchored position is the local position.</summary>
	public class RectTransform : Transform
	{
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float alphaValue = 1f;
		public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
		public bool blocksRaycasts { get; set; } = true;
	}
}
