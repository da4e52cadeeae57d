// Part of the engine stand-in: TextMesh and the legacy GUIElement, GUIText and GUITexture.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
	}

	/// <summary>Placed in viewport space by its transform (position, and scale as size).</summary>
	public class GUIElement : Behaviour
	{
		/// <summary>The screen pixels it covers, origin bottom-left; the whole screen is the viewport.</summary>
		public virtual Rect GetScreenRect() { return new Rect(Anchor(), Vector2.zero); }

		internal Vector2 Anchor() { Vector3 p = transform.position; return new Vector2(p.x * Screen.width, p.y * Screen.height); }
	}

	public class GUITexture : GUIElement
	{
		/// <summary>Centred on its position, its scale times the screen in size.</summary>
		public override Rect GetScreenRect()
		{
			Vector2 a = Anchor(); Vector3 s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(a.x - w * 0.5f, a.y - h * 0.5f, w, h);
		}
	}

	public class GUIText : GUIElement
	{
		Material materialValue;
		public string text { get; set; } = "";
		/// <summary>The element's own material, made on first use.</summary>
		public Material material { get { return materialValue ?? (materialValue = new Material((Shader)null) { name = "Font Material" }); } set { materialValue = value; } }

		/// <summary>Text extent at a fixed glyph size (16 px em, 0.6 em wide, 1.2 em per line), hanging from its
		/// position by the upper-left corner (the default anchor; nothing sets font size, offset, anchor or spacing).</summary>
		public override Rect GetScreenRect()
		{
			Vector2 a = Anchor();
			string[] lines = (text ?? "").Split('\n');
			float em = 16f, w = 0f;
			foreach (string l in lines) w = Mathf.Max(w, l.Length * em * 0.6f);
			float h = lines.Length * em * 1.2f;
			return new Rect(a.x, a.y - h, w, h);
		}
	}
}
