// Part of the engine stand-in: RectTransform (anchors, pivot and size over the local position), Canvas, CanvasGroup.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		Vector2 anchorMinValue = new Vector2(0.5f, 0.5f), anchorMaxValue = new Vector2(0.5f, 0.5f), pivotValue = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		/// <summary>The parent's rect in its local space; the screen for a root canvas, empty for a plain parent.</summary>
		Rect ParentRect()
		{
			if (parent is RectTransform p) return p.rect;
			return new Rect(0f, 0f, 0f, 0f);
		}
		Vector2 ParentSize()
		{
			if (parent is RectTransform p) return p.rect.size;
			Canvas c = GetComponent<Canvas>();
			if (c != null) return new Vector2(Screen.width, Screen.height) / Mathf.Max(c.scaleFactor, 1e-5f);
			return Vector2.zero;
		}
		Vector2 AnchorReference()
		{
			Rect pr = ParentRect();
			Vector2 t = new Vector2(Mathf.LerpUnclamped(anchorMinValue.x, anchorMaxValue.x, pivotValue.x), Mathf.LerpUnclamped(anchorMinValue.y, anchorMaxValue.y, pivotValue.y));
			return pr.min + Vector2.Scale(t, pr.size);
		}

		public Vector2 anchoredPosition
		{
			get { Vector3 l = localPosition; return new Vector2(l.x, l.y) - AnchorReference(); }
			set { Vector2 r = AnchorReference() + value; localPosition = new Vector3(r.x, r.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set { anchoredPosition = new Vector2(value.x, value.y); Vector3 l = localPosition; localPosition = new Vector3(l.x, l.y, value.z); }
		}
		/// <summary>The rectangle in local space, relative to the pivot.</summary>
		public Rect rect
		{
			get
			{
				Vector2 ps = ParentSize();
				Vector2 size = Vector2.Scale(ps, anchorMaxValue - anchorMinValue) + sizeDelta;
				return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
			}
		}
	}

	public sealed class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1f;
	}

	public sealed class CanvasGroup : Behaviour
	{
		float alphaValue = 1f;
		public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
		public bool blocksRaycasts { get; set; } = true;
	}
}
