// Part of the engine stand-in: GUIUtility (control ids, hot and keyboard control, state objects) and
// TextEditor, the editing state of the focused text field.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only these members exist here; Unity's GUIUtility also has GetControlID, ScreenToGUIPoint
    /// and further helpers.
    /// </summary>
    public class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }

        /// <summary>The object of that type kept for the control id (created on first use).</summary>
        public static object GetStateObject(Type t, int controlID) => GuiState.StateObject(t, controlID);
    }

    /// <summary>Editing state of a text field: text, caret (cursorIndex) and selection start (selectIndex).</summary>
    public class TextEditor
    {
        string m_Text = "";
        public string text { get => m_Text; set { m_Text = value ?? ""; ClampCursor(); } }
        public int cursorIndex { get; set; }
        public int selectIndex { get; set; }
        public Rect position { get; set; }
        public GUIStyle style { get; set; } = GUIStyle.none;
        public bool multiline { get; set; }
        internal bool hasFocus;

        public bool hasSelection => cursorIndex != selectIndex;

        internal void ClampCursor()
        {
            cursorIndex = Math.Max(0, Math.Min(m_Text.Length, cursorIndex));
            selectIndex = Math.Max(0, Math.Min(m_Text.Length, selectIndex));
        }

        /// <summary>The engine's focus behaviour: a multi-line field puts the caret at the start, a single-line one selects all.</summary>
        public void OnFocus() { if (multiline) cursorIndex = selectIndex = 0; else SelectAll(); hasFocus = true; }

        public void SelectAll() { selectIndex = 0; cursorIndex = m_Text.Length; }
        public void MoveTextEnd() { cursorIndex = selectIndex = m_Text.Length; }
        public void MoveTextStart() { cursorIndex = selectIndex = 0; }
        public void MoveLineStart() { cursorIndex = selectIndex = LineStart(cursorIndex); }
        public void MoveLineEnd() { cursorIndex = selectIndex = LineEnd(cursorIndex); }
        public void MoveLeft() { if (hasSelection) cursorIndex = selectIndex = Math.Min(cursorIndex, selectIndex); else if (cursorIndex > 0) cursorIndex = selectIndex = cursorIndex - 1; }
        public void MoveRight() { if (hasSelection) cursorIndex = selectIndex = Math.Max(cursorIndex, selectIndex); else if (cursorIndex < m_Text.Length) cursorIndex = selectIndex = cursorIndex + 1; }
        int LineStart(int i) { int p = i > 0 ? m_Text.LastIndexOf('\n', i - 1) : -1; return p + 1; }
        int LineEnd(int i) { int p = m_Text.IndexOf('\n', i); return p < 0 ? m_Text.Length : p; }

        public bool DeleteSelection()
        {
            if (!hasSelection) return false;
            int a = Math.Min(cursorIndex, selectIndex), b = Math.Max(cursorIndex, selectIndex);
            m_Text = m_Text.Remove(a, b - a);
            cursorIndex = selectIndex = a;
            return true;
        }

        public void ReplaceSelection(string replace)
        {
            DeleteSelection();
            m_Text = m_Text.Insert(cursorIndex, replace ?? "");
            cursorIndex = selectIndex = cursorIndex + (replace ?? "").Length;
        }

        public void Insert(char c) => ReplaceSelection(c.ToString());
        public bool Backspace()
        {
            if (DeleteSelection()) return true;
            if (cursorIndex == 0) return false;
            m_Text = m_Text.Remove(cursorIndex - 1, 1);
            cursorIndex = selectIndex = cursorIndex - 1;
            return true;
        }
        public bool Delete()
        {
            if (DeleteSelection()) return true;
            if (cursorIndex >= m_Text.Length) return false;
            m_Text = m_Text.Remove(cursorIndex, 1);
            return true;
        }


        /// <summary>Applies one key-down event; true when the event was for the field.</summary>
        internal bool HandleKey(Event e, int maxLength)
        {
            bool handled = true;
            // Only these keys edit here; Unity's TextEditor also handles up and down arrows,
            // word-wise moves, Shift-extended selection and clipboard shortcuts, which in this
            // stub fall to the default branch.
            switch (e.keyCode)
            {
                case KeyCode.Backspace: Backspace(); break;
                case KeyCode.Delete: Delete(); break;
                case KeyCode.LeftArrow: MoveLeft(); break;
                case KeyCode.RightArrow: MoveRight(); break;
                case KeyCode.Home: if (multiline) MoveLineStart(); else MoveTextStart(); break;
                case KeyCode.End: if (multiline) MoveLineEnd(); else MoveTextEnd(); break;
                case KeyCode.Return:
                case KeyCode.KeypadEnter:
                    if (!multiline) return false;
                    ReplaceSelection("\n"); break;
                default:
                    char c = e.character;
                    if (c == '\0' || c == '\t' || c == 27 || ((c == '\n' || c == '\r') && !multiline)) { handled = false; break; }
                    if (c == '\r') c = '\n';
                    Insert(c);
                    break;
            }
            if (maxLength >= 0 && m_Text.Length > maxLength) { m_Text = m_Text.Substring(0, maxLength); ClampCursor(); }
            return handled;
        }

        // ---- caret geometry: lines laid out with the style's fixed glyph width ----
        List<(int start, int len)> Layout(out float glyph, out float lineH, out Vector2 origin)
        {
            GUIStyle s = style ?? GUIStyle.none;
            glyph = s.GlyphWidth; lineH = s.lineHeight;
            origin = new Vector2(position.x + s.padding.left, position.y + s.padding.top);
            return GUIStyle.Lines(m_Text, multiline && s.wordWrap ? s.MaxChars(position.width - s.padding.horizontal) : 0);
        }

        /// <summary>
        /// The caret position comes from fixed-width columns and lines, unlike Unity, which asks
        /// the style for the pixel position using the font.
        /// </summary>
        Vector2 PosOf(int index)
        {
            var lines = Layout(out float glyph, out float lineH, out Vector2 o);
            int li = 0;
            for (int i = 0; i < lines.Count; i++) if (index >= lines[i].start) li = i;
            int col = Math.Min(index - lines[li].start, lines[li].len);
            return new Vector2(o.x + col * glyph, o.y + li * lineH);
        }

        /// <summary>Caret position in the field's GUI space (top-left of the caret).</summary>
        public Vector2 graphicalCursorPos => PosOf(cursorIndex);

        /// <summary>Puts the caret at the character nearest to a point in the field's GUI space.</summary>
        public void MoveCursorToPosition(Vector2 p)
        {
            var lines = Layout(out float glyph, out float lineH, out Vector2 o);
            int li = Math.Max(0, Math.Min(lines.Count - 1, (int)Math.Floor((p.y - o.y) / lineH)));
            int col = Math.Max(0, Math.Min(lines[li].len, (int)Math.Round((p.x - o.x) / glyph)));
            cursorIndex = lines[li].start + col;
        }
    }
}
