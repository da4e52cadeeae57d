// Part of the engine stand-in: GuiLoop (the IMGUI passes the player loop runs), EngineInput (the input queue
// the loop's caller fills) and TextScreen (what the last Repaint pass drew: the stand-in's renderer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>Called by the player loop: BeginFrame at the start of a frame, RunOnGUI after LateUpdate, EndFrame at the end.</summary>
    internal static class GuiLoop
    {
        static readonly Dictionary<MonoBehaviour, int> depths = new Dictionary<MonoBehaviour, int>();

        /// <summary>Applies the input queued since the last frame to Input and builds this frame's input events.</summary>
        internal static void BeginFrame() => InputState.Apply();

        /// <summary>Each queued input event, then Layout, then Repaint: OnGUI on every behaviour, lowest GUI depth
        /// first for input, highest first for Repaint (so the lowest paints on top).</summary>
        internal static void RunOnGUI(IList<MonoBehaviour> list)
        {
            foreach (Event e in InputState.events.ToArray())
            {
                Dispatch(e, list, true);
                if (e.rawType == EventType.MouseUp) GUIUtility.hotControl = 0;
            }
            Dispatch(new Event(EventType.Layout, InputState.mouse), list, false);
            TextScreen.BeginPass();
            Dispatch(new Event(EventType.Repaint, InputState.mouse), list, false);
            TextScreen.EndPass();
            Event.current = null;
            foreach (var dead in depths.Keys.Where(b => b.destroyed).ToList()) depths.Remove(dead);
        }

        internal static void EndFrame()
        {
            GuiState.pendingFocus = null;
            InputState.EndFrame();
        }

        static int DepthOf(MonoBehaviour b) => depths.TryGetValue(b, out int d) ? d : 0;

        static void Dispatch(Event e, IList<MonoBehaviour> list, bool input)
        {
            var order = list.Select((b, i) => (b, i)).OrderByDescending(t => DepthOf(t.b)).ThenBy(t => t.i).Select(t => t.b).ToList();
            if (input) order.Reverse();
            foreach (MonoBehaviour b in order)
            {
                if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                Event.current = e;
                GuiState.BeginBehaviour(b);
                GUI.ResetState(DepthOf(b));
                GUI.ClearScrollViews();
                b.CallMessage("OnGUI");
                depths[b] = GUI.depth;
                GuiState.EndBehaviour();
            }
        }
    }

    /// <summary>Input for the next frame, queued by the loop's caller (the start, tests). Coordinates are GUI
    /// coordinates: origin top-left, 1920x1080.</summary>
    public static class EngineInput
    {
        static void Q(InputState.Kind k, Vector2 pos = default, int button = 0, KeyCode key = KeyCode.None, char ch = '\0', float amount = 0)
            => InputState.pending.Add(new InputState.Queued { kind = k, pos = pos, button = button, key = key, ch = ch, amount = amount });

        public static void MoveMouse(float guiX, float guiY) => Q(InputState.Kind.Move, new Vector2(guiX, guiY));
        public static void MouseDown(int button) => Q(InputState.Kind.Down, button: Math.Max(0, Math.Min(6, button)));
        public static void MouseUp(int button) => Q(InputState.Kind.Up, button: Math.Max(0, Math.Min(6, button)));

        /// <summary>Move, press and release in the same frame.</summary>
        public static void Click(float guiX, float guiY) { MoveMouse(guiX, guiY); MouseDown(0); MouseUp(0); }

        public static void KeyDown(KeyCode key) => Q(InputState.Kind.KeyDown, key: key);
        public static void KeyUp(KeyCode key) => Q(InputState.Kind.KeyUp, key: key);

        /// <summary>Key down and up in the same frame.</summary>
        public static void Key(KeyCode key) { KeyDown(key); KeyUp(key); }

        /// <summary>Types text: one key-down event per character, carrying the character (and its key, pressed and released).</summary>
        public static void Type(string text)
        {
            if (text == null) return;
            foreach (char c in text)
            {
                KeyCode k = KeyNames.ForChar(c);
                char ch = c == '\r' ? '\n' : c == '\b' ? '\0' : c;
                Q(InputState.Kind.KeyDown, key: k, ch: ch);
                if (k != KeyCode.None) Q(InputState.Kind.KeyUp, key: k);
            }
        }

        public static void Clear() => InputState.pending.Clear();
    }

    /// <summary>What the last Repaint pass drew, back to front: the stand-in's screen.</summary>
    public static class TextScreen
    {
        public sealed class Item
        {
            /// <summary>Control kind: Label, Box, Button, Toggle, Texture, TextField, TextArea, HorizontalSlider, ScrollView...</summary>
            public string Kind;
            /// <summary>Screen rect in GUI coordinates (top-left origin), after scroll views, clipped to them.</summary>
            public Rect Rect;
            public string Text = "";
            /// <summary>Name of the texture drawn (the content image, else the style's background), or null.</summary>
            public string Texture;
            public int Depth;
            /// <summary>Type name of the behaviour whose OnGUI drew it.</summary>
            public string Owner;
            public bool Focused;
            public Color Color = Color.white;
            public Vector2 Center => new Vector2(Rect.x + Rect.width / 2f, Rect.y + Rect.height / 2f);

            public override string ToString()
            {
                var c = CultureInfo.InvariantCulture;
                var sb = new StringBuilder();
                sb.Append(Kind.PadRight(16)).Append(' ');
                sb.Append(string.Format(c, "{0:0.#},{1:0.#} {2:0.#}x{3:0.#}", Rect.x, Rect.y, Rect.width, Rect.height).PadRight(26));
                sb.Append(" depth=").Append(Depth.ToString(c));
                if (Text.Length > 0) sb.Append(" \"").Append(Text.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"")).Append('"');
                if (Texture != null) sb.Append(" tex=").Append(Texture.Length > 0 ? Texture : "(unnamed)");
                if (Focused) sb.Append(" [focus]");
                if (Color.a < 1f) sb.Append(string.Format(c, " alpha={0:0.##}", Color.a));
                if (Owner != null) sb.Append(" (").Append(Owner).Append(')');
                return sb.ToString();
            }
        }

        static List<Item> building;
        static List<Item> items = new List<Item>();
        public static IReadOnlyList<Item> Items => items;

        internal static void BeginPass() => building = new List<Item>();
        internal static void EndPass() { items = building ?? new List<Item>(); building = null; }

        internal static void Add(string kind, Rect local, string text, string texture, bool focused)
        {
            if (building == null) return;
            Rect s = GuiState.ToScreen(local), clip = GuiState.ClipRect;
            float x0 = Math.Max(Math.Min(s.xMin, s.xMax), clip.xMin), y0 = Math.Max(Math.Min(s.yMin, s.yMax), clip.yMin);
            float x1 = Math.Min(Math.Max(s.xMin, s.xMax), clip.xMax), y1 = Math.Min(Math.Max(s.yMin, s.yMax), clip.yMax);
            if (x1 < x0 || y1 < y0 || (x1 == x0 && s.width != 0) || (y1 == y0 && s.height != 0)) return;   // outside the visible clip
            building.Add(new Item { Kind = kind, Rect = new Rect(x0, y0, x1 - x0, y1 - y0), Text = text ?? "", Texture = texture, Depth = GUI.depth,
                Owner = GuiState.behaviour != null ? GuiState.behaviour.GetType().Name : null, Focused = focused, Color = GUI.color });
        }

        /// <summary>One line per item, back to front.</summary>
        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (Item i in items) sb.Append(i).Append('\n');
            return sb.ToString();
        }

        /// <summary>The topmost item whose text equals the given text, else the topmost whose text contains it (ordinal,
        /// then ignoring case), else the same tests on texture names; null if none.</summary>
        public static Item Find(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            Func<Item, bool>[] tests = {
                i => i.Text == text,
                i => i.Text.Contains(text, StringComparison.Ordinal),
                i => i.Text.Contains(text, StringComparison.OrdinalIgnoreCase),
                i => i.Texture != null && string.Equals(i.Texture, text, StringComparison.OrdinalIgnoreCase),
                i => i.Texture != null && i.Texture.Contains(text, StringComparison.OrdinalIgnoreCase) };
            foreach (var test in tests)
                for (int k = items.Count - 1; k >= 0; k--)
                    if (test(items[k])) return items[k];
            return null;
        }
    }
}
