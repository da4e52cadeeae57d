// Part of the engine stand-in: GUIStyle, GUIStyleState, GUIContent, RectOffset, GUISkin and GUISettings,
// with text measured in a fixed glyph width (fontSize * 0.5) and line height (fontSize * 1.2).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
        internal RectOffset Copy() => new RectOffset(left, right, top, bottom);
        public override string ToString() => "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
        internal GUIStyleState Copy() => new GUIStyleState { background = background, textColor = textColor };
    }

    public class GUIContent
    {
        string m_Text = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }

        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public Texture image { get; set; }
        /// <summary>
        /// Each read of none gives a new empty instance here, whereas Unity's GUIContent.none is
        /// one shared static instance.
        /// </summary>
        public static GUIContent none => new GUIContent("");
        internal static GUIContent Of(string t) => new GUIContent(t);
        public override string ToString() => text;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; font = other.font; fontSize = other.fontSize; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
            normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); focused = other.focused.Copy();
            padding = other.padding.Copy(); margin = other.margin.Copy();
        }

        public string name { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }

        // State objects are replaced whole by assignment; object initialisers ({normal = {textColor = c}}) fill them in place.
        GUIStyleState m_Normal = new GUIStyleState(), m_Hover = new GUIStyleState(), m_Active = new GUIStyleState(), m_Focused = new GUIStyleState();
        public GUIStyleState normal { get => m_Normal; set => m_Normal = value ?? new GUIStyleState(); }
        public GUIStyleState hover { get => m_Hover; set => m_Hover = value ?? new GUIStyleState(); }
        public GUIStyleState active { get => m_Active; set => m_Active = value ?? new GUIStyleState(); }
        public GUIStyleState focused { get => m_Focused; set => m_Focused = value ?? new GUIStyleState(); }

        RectOffset m_Padding = new RectOffset(), m_Margin = new RectOffset();
        public RectOffset padding { get => m_Padding; set => m_Padding = value ?? new RectOffset(); }
        public RectOffset margin { get => m_Margin; set => m_Margin = value ?? new RectOffset(); }

        /// <summary>The empty style: no background, no padding.</summary>
        public static GUIStyle none => new GUIStyle { name = "none" };

        // ---- measurement ----
        internal float Size => fontSize > 0 ? fontSize : 14f;
        internal float GlyphWidth => Size * 0.5f;
        public float lineHeight => Size * 1.2f;

        internal string Plain(string t)
        {
            if (t == null) return "";
            return richText ? Regex.Replace(t, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "") : t;
        }

        /// <summary>Lines of the text as (start, length) into the plain text; maxChars &lt;= 0 means no wrapping.</summary>
        internal static List<(int start, int len)> Lines(string t, int maxChars)
        {
            var lines = new List<(int, int)>();
            int p = 0;
            while (true)
            {
                int nl = t.IndexOf('\n', p);
                int end = nl < 0 ? t.Length : nl;
                int s = p;
                while (maxChars > 0 && end - s > maxChars)
                {
                    int brk = t.LastIndexOf(' ', s + maxChars, maxChars + 1);
                    if (brk <= s) { lines.Add((s, maxChars)); s += maxChars; }
                    else { lines.Add((s, brk - s)); s = brk + 1; }
                }
                lines.Add((s, end - s));
                if (nl < 0) break;
                p = nl + 1;
            }
            return lines;
        }

        internal int MaxChars(float textWidth) => wordWrap ? Math.Max(1, (int)Math.Floor(textWidth / GlyphWidth + 0.001f)) : 0;

        internal Vector2 TextSize(string text, float textWidth)
        {
            string t = Plain(text);
            var lines = Lines(t, textWidth > 0 ? MaxChars(textWidth) : 0);
            int longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, l.len);
            return new Vector2(longest * GlyphWidth, lines.Count * lineHeight);
        }

        /// <summary>
        /// Sizes here come from a fixed glyph width and line height, with 14 standing in when
        /// fontSize is 0, not from the font's real glyph metrics and default size as in Unity, so
        /// measured text widths and heights will not match the engine's.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string text = content == null ? "" : content.text;
            Texture img = content?.image;
            Vector2 s = TextSize(text, 0);
            if (img != null)
                s = text.Length == 0 ? new Vector2(img.width, img.height) : new Vector2(s.x + img.width, Math.Max(s.y, img.height));
            s = new Vector2(s.x + padding.horizontal, s.y + padding.vertical);
            if (fixedWidth > 0) s.x = fixedWidth;
            if (fixedHeight > 0) s.y = fixedHeight;
            return s;
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0) return fixedHeight;
            string text = content == null ? "" : content.text;
            Texture img = content?.image;
            float h = TextSize(text, wordWrap ? width - padding.horizontal : 0).y;
            if (img != null) h = text.Length == 0 ? img.height : Math.Max(h, img.height);
            return h + padding.vertical;
        }

        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            maxWidth = CalcSize(content).x;
            minWidth = maxWidth;
            if (fixedWidth > 0 || !wordWrap) return;
            int longestWord = 0;
            foreach (string w in Plain(content == null ? "" : content.text).Split(' ', '\n')) longestWord = Math.Max(longestWord, w.Length);
            float img = content?.image != null ? content.image.width : 0;
            minWidth = Math.Min(maxWidth, Math.Max(longestWord * GlyphWidth, img) + padding.horizontal);
        }

        public override string ToString() => "GUIStyle '" + name + "'";
    }

    public sealed class GUISettings
    {
        public Color cursorColor = Color.white;
        public Color selectionColor = new Color(0.5f, 0.5f, 1f, 1f);
    }

    /// <summary>
    /// This skin derives from Object, whereas Unity's GUISkin is a ScriptableObject.
    /// </summary>
    public sealed class GUISkin : Object
    {
        /// <summary>
        /// Only these styles exist here; Unity's GUISkin also carries toggle, textArea, window, the
        /// horizontal scrollbar styles, customStyles and a font.
        /// </summary>
        public GUIStyle box, button, label, textField;
        public GUIStyle horizontalSlider, horizontalSliderThumb;
        public GUIStyle verticalScrollbar, verticalScrollbarThumb;
        public GUIStyle scrollView;
        public GUISettings settings { get; } = new GUISettings();

        static GUIStyle Make(string n, TextAnchor a, bool wrap, RectOffset pad, RectOffset mar, float fw = 0, float fh = 0, float grey = 0.9f)
        {
            return new GUIStyle { name = n, alignment = a, wordWrap = wrap, padding = pad, margin = mar, fixedWidth = fw, fixedHeight = fh,
                richText = true, normal = { textColor = new Color(grey, grey, grey, 1f) } };
        }

        /// <summary>The built-in skin, with the engine's default paddings and fixed sizes.</summary>
        internal static GUISkin CreateDefault()
        {
            var k = new GUISkin { name = "GameSkin" };
            RectOffset O(int l, int r, int t, int b) => new RectOffset(l, r, t, b);
            k.box = Make("box", TextAnchor.UpperCenter, true, O(4, 4, 4, 4), O(4, 4, 4, 4), grey: 0.8f);
            k.button = Make("button", TextAnchor.MiddleCenter, false, O(6, 6, 3, 3), O(4, 4, 4, 4));
            k.label = Make("label", TextAnchor.UpperLeft, true, O(2, 2, 1, 2), O(4, 4, 2, 2));
            k.textField = Make("textfield", TextAnchor.UpperLeft, false, O(3, 3, 1, 2), O(4, 4, 2, 2), grey: 0.8f);
            k.horizontalSlider = Make("horizontalslider", TextAnchor.UpperLeft, false, O(-1, -1, 0, 0), O(4, 4, 4, 4), fh: 12);
            k.horizontalSliderThumb = Make("horizontalsliderthumb", TextAnchor.UpperLeft, false, O(7, 7, 0, 0), O(0, 0, 0, 0), fw: 12, fh: 12);
            k.verticalScrollbar = Make("verticalscrollbar", TextAnchor.UpperLeft, false, O(0, 0, 0, 0), O(1, 4, 4, 4), fw: 15);
            k.verticalScrollbarThumb = Make("verticalscrollbarthumb", TextAnchor.UpperLeft, false, O(0, 0, 6, 6), O(0, 0, 0, 0), fw: 15);
            k.scrollView = Make("scrollview", TextAnchor.UpperLeft, false, O(0, 0, 0, 0), O(0, 0, 0, 0));
            return k;
        }
    }
}
