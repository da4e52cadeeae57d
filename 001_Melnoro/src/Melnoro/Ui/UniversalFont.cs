using UnityEngine;

namespace Melnoro.Ui
{
	/// <summary>
	/// Attempts to wrap up the differences between font choice on different platforms. 
	/// Different platforms load fonts with necessary metadata in different, mutually incomparable ways. (i.e. UnityGUI supports ANY screen size; the GC needs to 
	/// use a specific size.)
	/// </summary>
	public class UniversalFont
	{
		protected Font font;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fontName">
		/// Name of resource of font
		/// </param>
		public UniversalFont(string fontName)
		{
			font = Resources.Load(fontName, typeof(Font)) as Font;
		}
		
		/// <summary>
		/// Retrieves the font.
		/// </summary>
		/// <param name="size">
		/// Size of font, in 1024x768 pixel size (standard size of GC type)
		/// </param>
		/// <returns>
		/// Handle to font
		/// </returns>
		public Font ForSize(int size)
		{
			return font;
		}
		public void ForSize(GUIStyle style, int size)
		{
			style.font = font;
			style.fontSize = size;
		}
		
		/// <summary>
		/// Helps to unload fonts once they've fulfilled their purpose
		/// </summary>
		public void Unload()
		{
			// The asset is released from memory; a later ForSize call still hands out this
			// reference.
			if (font != null) {
				Resources.UnloadAsset(font);
			}
		}
	}
}
