// Part of the engine stand-in: TextMesh and the legacy GUIElement, GUIText and GUITexture.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
	}

	/// <summary>Placed in viewport space by its transform (position, and scale as size), plus pixel offsets.</summary>
	public class GUIElement : Behaviour
	{
		/// <summary>The screen pixels it covers, origin bottom-left; the whole screen is the viewport.</summary>
		public virtual Rect GetScreenRect() { return new Rect(Anchor(), Vector2.zero); }

		internal Vector2 Anchor() { Vector3 p = transform.position; return new Vector2(p.x * Screen.width, p.y * Screen.height); }
	}

	public class GUITexture : GUIElement
	{
		public Rect pixelInset { get; set; }

		public override Rect GetScreenRect()
		{
			Vector2 a = Anchor(); Vector3 s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(a.x - w * 0.5f + pixelInset.x, a.y - h * 0.5f + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		Material materialValue;
		public string text { get; set; } = "";
		public int fontSize { get; set; }
		public Vector2 pixelOffset { get; set; }
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public float lineSpacing { get; set; } = 1f;
		/// <summary>The element's own material, made on first use.</summary>
		public Material material { get { return materialValue ?? (materialValue = new Material((Shader)null) { name = "Font Material" }); } set { materialValue = value; } }

		/// <summary>Text extent at a fixed glyph size (0.6 em wide, 1.2 em per line), placed by the anchor.</summary>
		public override Rect GetScreenRect()
		{
			Vector2 a = Anchor() + pixelOffset;
			string[] lines = (text ?? "").Split('\n');
			float em = fontSize > 0 ? fontSize : 16f, w = 0f;
			foreach (string l in lines) w = Mathf.Max(w, l.Length * em * 0.6f);
			float h = lines.Length * em * 1.2f * lineSpacing;
			int col = (int)anchor % 3, row = (int)anchor / 3;
			return new Rect(a.x - w * col * 0.5f, a.y - h + h * row * 0.5f, w, h);
		}
	}
}
