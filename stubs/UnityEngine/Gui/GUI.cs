// Part of the engine stand-in: GUI, the immediate-mode controls. Controls hit-test their rect against
// Event.current and, in Repaint, add an item to the TextScreen.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class GUI
    {
        static GUISkin s_DefaultSkin;
        internal static GUISkin DefaultSkin => s_DefaultSkin ?? (s_DefaultSkin = GUISkin.CreateDefault());

        public static GUISkin skin => DefaultSkin;
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        /// <summary>The GUI depth of the behaviour whose OnGUI runs: lower depths get input first and paint on top.</summary>
        public static int depth { get; set; }

        /// <summary>Resets what the engine resets before each behaviour's OnGUI.</summary>
        internal static void ResetState(int behaviourDepth)
        {
            color = Color.white; backgroundColor = Color.white;
            enabled = true; depth = behaviourDepth;
        }

        static Event Cur => Event.current;
        static bool IsRepaint => Cur != null && Cur.type == EventType.Repaint;

        internal static void Draw(string kind, Rect r, GUIContent c, GUIStyle s, bool focused = false, string textOverride = null)
        {
            string tex = c?.image != null ? c.image.name : s?.normal.background != null ? s.normal.background.name : null;
            TextScreen.Add(kind, r, textOverride ?? c?.text ?? "", tex, focused);
        }

        // ---- labels, boxes, textures ----
        public static void Label(Rect position, string text, GUIStyle style) => Label(position, GUIContent.Of(text), style);
        public static void Label(Rect position, GUIContent content, GUIStyle style) { if (IsRepaint) Draw("Label", position, content, style); }

        public static void Box(Rect position, GUIContent content) => Box(position, content, skin.box);
        public static void Box(Rect position, string text, GUIStyle style) => Box(position, GUIContent.Of(text), style);
        public static void Box(Rect position, GUIContent content, GUIStyle style) { if (IsRepaint) Draw("Box", position, content, style); }

        public static void DrawTexture(Rect position, Texture image)
        {
            if (!IsRepaint) return;
            if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTexture"); return; }
            TextScreen.Add("Texture", position, "", image.name, false);
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
            if (!IsRepaint || image == null) return;
            TextScreen.Add("Texture", position, "", image.name, false);
        }

        // ---- buttons ----
        public static bool Button(Rect position, string text) => Button(position, GUIContent.Of(text), skin.button);
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, GUIContent.Of(text), style);
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => DoButton(position, content, style);

        /// <summary>Mouse down inside makes it the hot control; mouse up on the hot control inside is the click.</summary>
        static bool DoButton(Rect r, GUIContent c, GUIStyle s)
        {
            Event e = Cur;
            if (e == null) return false;
            int id = GuiState.NextId();
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (enabled && GuiState.Hit(r)) { GUIUtility.hotControl = id; e.Use(); }
                    break;
                case EventType.MouseDrag:
                    if (GUIUtility.hotControl == id) e.Use();
                    break;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl == id)
                    {
                        GUIUtility.hotControl = 0;
                        e.Use();
                        if (GuiState.Hit(r)) { return true; }
                    }
                    break;
                case EventType.KeyDown:
                    if (enabled && GUIUtility.keyboardControl == id && (e.keyCode == KeyCode.Space || e.keyCode == KeyCode.Return || e.keyCode == KeyCode.KeypadEnter))
                    { e.Use(); return true; }
                    break;
                case EventType.Repaint:
                    Draw("Button", r, c, s, GUIUtility.keyboardControl == id);
                    break;
            }
            return false;
        }

        // ---- text fields ----
        public static string TextField(Rect position, string text, GUIStyle style) => DoTextField(position, text, -1, style, false);
        public static string TextArea(Rect position, string text, GUIStyle style) => DoTextField(position, text, -1, style, true);

        internal static string DoTextField(Rect r, string text, int maxLength, GUIStyle style, bool multiline)
        {
            if (text == null) throw new ArgumentNullException("text", "TextField: text cannot be null");
            Event e = Cur;
            if (e == null) return text;
            if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
            int id = GuiState.NextId();
            var ed = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
            ed.position = r; ed.style = style; ed.multiline = multiline;
            bool focused = GUIUtility.keyboardControl == id;
            if (focused && !ed.hasFocus) { ed.text = text; ed.OnFocus(); }
            else if (ed.text != text) { ed.text = text; ed.ClampCursor(); }
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (enabled && GuiState.Hit(r))
                    {
                        GUIUtility.keyboardControl = id; GUIUtility.hotControl = id;
                        if (!ed.hasFocus) ed.OnFocus();
                        ed.MoveCursorToPosition(e.mousePosition);
                        ed.selectIndex = ed.cursorIndex;
                        focused = true;
                        e.Use();
                    }
                    break;
                case EventType.MouseDrag:
                    if (GUIUtility.hotControl == id) { ed.MoveCursorToPosition(e.mousePosition); e.Use(); }
                    break;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl == id) { GUIUtility.hotControl = 0; e.Use(); }
                    break;
                case EventType.KeyDown:
                    if (focused && enabled && ed.HandleKey(e, maxLength)) e.Use();
                    break;
                case EventType.Repaint:
                    Draw(multiline ? "TextArea" : "TextField", r, null, style, focused, ed.text);
                    break;
            }
            ed.hasFocus = GUIUtility.keyboardControl == id;
            return ed.text;
        }

        // ---- sliders ----
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
            => DoSlider(position, value, leftValue, rightValue, skin.horizontalSlider, skin.horizontalSliderThumb);

        /// <summary>A mouse down inside sets the value under the mouse and grabs the slider; drags move it until mouse up.</summary>
        static float DoSlider(Rect r, float value, float start, float end, GUIStyle slider, GUIStyle thumb)
        {
            Event e = Cur;
            float lo = Math.Min(start, end), hi = Math.Max(start, end);
            value = Math.Max(lo, Math.Min(hi, value));
            if (e == null) return value;
            int id = GuiState.NextId();
            float At()
            {
                Vector2 m = e.mousePosition;
                float thumbSize = thumb != null && thumb.fixedWidth > 0 ? thumb.fixedWidth : r.height;
                float span = r.width - thumbSize;
                float t = span <= 0 ? 0 : (m.x - r.x - thumbSize / 2f) / span;
                t = Math.Max(0f, Math.Min(1f, t));
                return start + (end - start) * t;
            }
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (enabled && GuiState.Hit(r)) { GUIUtility.hotControl = id; value = At(); e.Use(); }
                    break;
                case EventType.MouseDrag:
                    if (GUIUtility.hotControl == id) { value = At(); e.Use(); }
                    break;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl == id) { GUIUtility.hotControl = 0; e.Use(); }
                    break;
                case EventType.Repaint:
                    Draw("HorizontalSlider", r, null, slider, false, value.ToString("0.###", CultureInfo.InvariantCulture));
                    break;
            }
            return value;
        }

        // ---- scroll views ----

        internal sealed class ScrollViewState { public Vector2 scroll; public bool apply; public Rect position, viewRect; }

        /// <summary>Clamps the scroll to the content, applies the wheel scroll taken by the last EndScrollView,
        /// and offsets what follows by the scroll; hit tests are clipped to the view.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect viewRect)
        {
            GUIStyle vbar = skin.verticalScrollbar;
            int id = Cur != null ? GuiState.NextId() : 0;
            var st = (ScrollViewState)GUIUtility.GetStateObject(typeof(ScrollViewState), id);
            if (st.apply) { scroll = st.scroll; st.apply = false; }
            st.position = position; st.viewRect = viewRect;
            float maxX = Math.Max(0f, viewRect.width - position.width), maxY = Math.Max(0f, viewRect.height - position.height);
            scroll.x = Math.Max(0f, Math.Min(maxX, scroll.x));
            scroll.y = Math.Max(0f, Math.Min(maxY, scroll.y));
            st.scroll = scroll;
            if (IsRepaint)
            {
                TextScreen.Add("ScrollView", position, "", skin.scrollView?.normal.background?.name, false);
                if (maxY > 0)
                    TextScreen.Add("VerticalScrollbar", new Rect(position.xMax - (vbar?.fixedWidth ?? 15f), position.y, vbar?.fixedWidth ?? 15f, position.height),
                        scroll.y.ToString("0.#", CultureInfo.InvariantCulture) + "/" + maxY.ToString("0.#", CultureInfo.InvariantCulture), vbar?.normal.background?.name, false);
            }
            Rect s = GuiState.ToScreen(position);
            GuiState.PushClip(s, new Vector2(s.x - viewRect.x - scroll.x, s.y - viewRect.y - scroll.y));
            scrollViews.Add(st);
            return scroll;
        }

        static readonly System.Collections.Generic.List<ScrollViewState> scrollViews = new System.Collections.Generic.List<ScrollViewState>();
        internal static void ClearScrollViews() => scrollViews.Clear();

        public static void EndScrollView()
        {
            GuiState.PopClip();
            if (scrollViews.Count == 0) return;
            var st = scrollViews[scrollViews.Count - 1];
            scrollViews.RemoveAt(scrollViews.Count - 1);
            Event e = Cur;
            if (e != null && e.type == EventType.ScrollWheel && GuiState.Hit(st.position))
            {
                st.scroll += e.delta * 20f;
                st.apply = true;
                e.Use();
            }
        }

        // ---- focus ----
        public static void SetNextControlName(string name) => GuiState.nextName = name;

        public static string GetNameOfFocusedControl() =>
            GUIUtility.keyboardControl != 0 && GuiState.names.TryGetValue(GUIUtility.keyboardControl, out string n) ? n : "";

        /// <summary>Gives keyboard focus to the control with that name (now if it was drawn already, else when it is drawn).</summary>
        public static void FocusControl(string name)
        {
            int id = string.IsNullOrEmpty(name) ? 0 : GuiState.FindNamed(name);
            GUIUtility.keyboardControl = id;
            GuiState.pendingFocus = id == 0 && !string.IsNullOrEmpty(name) ? name : null;
        }
    }
}
