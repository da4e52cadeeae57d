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
        internal GUILayoutOption(Type type, float value) { this.type = type; this.value = value; }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height);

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
        public static void Label(string text, params GUILayoutOption[] options) => Label(GUIContent.Of(text), GUI.skin.label, options);
        public static void Label(Texture image, params GUILayoutOption[] options) => Label(GUIContent.Of(image), GUI.skin.label, options);
        public static void Label(GUIContent content, params GUILayoutOption[] options) => Label(content, GUI.skin.label, options);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Label(GUIContent.Of(text), style, options);
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Label(GetRect(content, style, options), content, style);

        public static void Box(string text, params GUILayoutOption[] options) => Box(GUIContent.Of(text), GUI.skin.box, options);
        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Box(GetRect(content, style, options), content, style);

        public static bool Button(string text, params GUILayoutOption[] options) => Button(GUIContent.Of(text), GUI.skin.button, options);
        public static bool Button(Texture image, params GUILayoutOption[] options) => Button(GUIContent.Of(image), GUI.skin.button, options);
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => Button(content, GUI.skin.button, options);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => Button(GUIContent.Of(text), style, options);
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) => Button(GUIContent.Of(image), style, options);
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(GetRect(content, style, options), content, style);

        public static string TextField(string text, params GUILayoutOption[] options) => TextField(text, -1, GUI.skin.textField, options);
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => TextField(text, maxLength, GUI.skin.textField, options);
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => TextField(text, -1, style, options);
        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
            => GUI.DoTextField(GetRect(GUIContent.Of(text), style, options), text, maxLength, style, false, null);

        public static string TextArea(string text, params GUILayoutOption[] options) => TextArea(text, -1, GUI.skin.textArea, options);
        public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
            => GUI.DoTextField(GetRect(GUIContent.Of(text), style, options), text, maxLength, style, true, null);

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUI.Toggle(GetRect(GUIContent.Of(text), GUI.skin.toggle, options), value, text);

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
            => GUI.HorizontalSlider(GetRect(GUIContent.none, GUI.skin.horizontalSlider, options), value, leftValue, rightValue);

        // ---- spacing and groups ----
        public static void Space(float pixels)
        {
            var g = Group;
            if (g == null) return;
            if (g.horizontal) g.cx += pixels; else g.cy += pixels;
        }

        static void BeginGroup(Rect r, bool horizontal) =>
            GuiState.layout.Add(new GuiState.LayoutGroup { rect = r, horizontal = horizontal, cx = r.x, cy = r.y });

        static void EndGroup()
        {
            if (GuiState.layout.Count <= 1) { Debug.LogError("GUILayout: EndGroup without a matching Begin"); return; }
            var g = Group;
            GuiState.layout.RemoveAt(GuiState.layout.Count - 1);
            var parent = Group;
            if (parent != null) Place(parent, parent.horizontal ? g.maxW : Math.Max(g.maxW, 0), g.maxH, new RectOffset());
        }

        static Rect NextGroupRect()
        {
            var g = Group;
            if (g == null) return new Rect(0, 0, Screen.width, Screen.height);
            return g.horizontal ? new Rect(g.cx, g.rect.y, g.rect.xMax - g.cx, g.rect.height) : new Rect(g.rect.x, g.cy, g.rect.width, g.rect.yMax - g.cy);
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) => BeginGroup(NextGroupRect(), true);
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) => BeginGroup(NextGroupRect(), true);
        public static void BeginVertical(params GUILayoutOption[] options) => BeginGroup(NextGroupRect(), false);
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) => BeginGroup(NextGroupRect(), false);

        public static void BeginArea(Rect screenRect)
        {
            GUI.BeginGroup(screenRect);
            GuiState.layout.Add(new GuiState.LayoutGroup { rect = new Rect(0, 0, screenRect.width, screenRect.height) });
        }
        public static void BeginArea(Rect screenRect, GUIStyle style) => BeginArea(screenRect);
    }
}
