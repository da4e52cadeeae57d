// Part of the engine stand-in: GUILayout, a plain vertical/horizontal layout that places each control at
// the group's cursor with its size from GUIStyle.CalcSize/CalcHeight and the options.
using System;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Type { fixedWidth, fixedHeight, minWidth, maxWidth, minHeight, maxHeight, stretchWidth, stretchHeight }
        internal readonly Type type;
        internal readonly float value;
    }

    public class GUILayout
    {
        static GuiState.LayoutGroup Group => GuiState.layout.Count > 0 ? GuiState.layout[GuiState.layout.Count - 1] : null;

        /// <summary>Takes the next rect in the current group and advances its cursor.</summary>
        internal static Rect GetRect(GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            var g = Group ?? new GuiState.LayoutGroup { rect = new Rect(0, 0, Screen.width, Screen.height) };
            style = style ?? GUIStyle.none;
            RectOffset m = style.margin;
            Vector2 size = style.CalcSize(content);
            bool stretchW = style.stretchWidth && style.fixedWidth == 0;
            float? w = null, h = null, minW = null, maxW = null, minH = null, maxH = null;
            if (options != null)
                foreach (var o in options)
                    switch (o.type)
                    {
                        case GUILayoutOption.Type.fixedWidth: w = o.value; break;
                        case GUILayoutOption.Type.fixedHeight: h = o.value; break;
                        case GUILayoutOption.Type.minWidth: minW = o.value; break;
                        case GUILayoutOption.Type.maxWidth: maxW = o.value; break;
                        case GUILayoutOption.Type.minHeight: minH = o.value; break;
                        case GUILayoutOption.Type.maxHeight: maxH = o.value; break;
                        case GUILayoutOption.Type.stretchWidth: stretchW = o.value != 0; break;
                    }
            float width = w ?? (stretchW && !g.horizontal ? g.rect.width - m.horizontal : size.x);
            if (minW.HasValue) width = Math.Max(width, minW.Value);
            if (maxW.HasValue) width = Math.Min(width, maxW.Value);
            float height = h ?? (style.wordWrap ? style.CalcHeight(content, width) : size.y);
            if (minH.HasValue) height = Math.Max(height, minH.Value);
            if (maxH.HasValue) height = Math.Min(height, maxH.Value);
            return Place(g, width, height, m);
        }

        static Rect Place(GuiState.LayoutGroup g, float width, float height, RectOffset m)
        {
            Rect r;
            if (g.horizontal)
            {
                r = new Rect(g.cx + m.left, g.rect.y + m.top, width, height);
                g.cx += width + m.horizontal;
            }
            else
            {
                r = new Rect(g.rect.x + m.left, g.cy + m.top, width, height);
                g.cy += height + m.vertical;
            }
            g.maxW = Math.Max(g.maxW, r.xMax + m.right - g.rect.x);
            g.maxH = Math.Max(g.maxH, r.yMax + m.bottom - g.rect.y);
            return r;
        }

        // ---- controls ----

        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(GetRect(content, style, options), content, style);

        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
            => GUI.DoTextField(GetRect(GUIContent.Of(text), style, options), text, maxLength, style, false, null);

        // ---- spacing and groups ----
    }
}
