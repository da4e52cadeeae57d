// Part of the engine stand-in: the uGUI components (UnityEngine.UI); they keep their values.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		string textValue = "";
		public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
	}

	/// <summary>
	/// Only the normal color exists in this stub; Unity's ColorBlock also has highlighted, pressed
	/// and disabled colors, a color multiplier and a fade duration.
	/// </summary>
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color(1f, 1f, 1f, 1f)
				};
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public class Slider : Selectable
	{
		float valueF;
		/// <summary>Clamped to the range, which nothing changes from 0..1: normalizedValue is the value.</summary>
		public virtual float value { get { return valueF; } set { valueF = Mathf.Clamp01(value); } }
		public float normalizedValue { get { return value; } set { this.value = value; } }
	}

	public class Scrollbar : Selectable
	{
	}

	public class InputField : Selectable
	{
		public Color selectionColor { get; set; } = new Color(0.65882355f, 0.80784315f, 1f, 0.7529412f);
	}

	public class LayoutElement : UIBehaviour
	{
		public float minHeight { get; set; } = -1f;
		public float preferredHeight { get; set; } = -1f;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}
}
