// Part of the engine stand-in: GUILayout, a plain vertical layout that places each control at
// its cursor with its size from GUIStyle.CalcSize/CalcHeight.

namespace UnityEngine
{
    /// <summary>Nothing makes one: GUILayout's controls take them and ignore them.</summary>
    public sealed class GUILayoutOption
    {
    }

    public class GUILayout
    {
        /// <summary>Takes the next rect of the vertical layout and advances its cursor.</summary>
        internal static Rect GetRect(GUIContent content, GUIStyle style)
        {
            style = style ?? GUIStyle.none;
            RectOffset m = style.margin;
            Vector2 size = style.CalcSize(content);
            float width = style.fixedWidth == 0 ? Screen.width - m.horizontal : size.x;
            float height = style.wordWrap ? style.CalcHeight(content, width) : size.y;
            var r = new Rect(m.left, GuiState.layoutY + m.top, width, height);
            GuiState.layoutY += height + m.vertical;
            return r;
        }

        // ---- controls ----

        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(GetRect(content, style), content, style);

        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
            => GUI.DoTextField(GetRect(GUIContent.Of(text), style), text, maxLength, style, false);
    }
}
