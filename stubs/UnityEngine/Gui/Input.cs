// Part of the engine stand-in: Input, Touch, TouchScreenKeyboard, Screen and Cursor, fed by EngineInput,
// the queue that the loop's caller fills between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1920x1080 here. In Unity they report the current window or
        /// screen size in pixels.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    /// <summary>The on-screen keyboard: while it is active, typed characters go into its text; Return finishes, Escape cancels.</summary>
    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard current;
        public string text { get; set; } = "";
        public bool active { get; set; }
        public bool done { get; private set; }

        public static TouchScreenKeyboard Open(string text)
        {
            current = new TouchScreenKeyboard { text = text ?? "", active = true };
            return current;
        }

        internal static void Key(KeyCode k, char c)
        {
            var kb = current;
            if (kb == null || !kb.active) return;
            if (k == KeyCode.Return || k == KeyCode.KeypadEnter || c == '\n') { kb.done = true; kb.active = false; }
            else if (k == KeyCode.Escape) { kb.active = false; }
            else if (k == KeyCode.Backspace) { if (kb.text.Length > 0) kb.text = kb.text.Substring(0, kb.text.Length - 1); }
            else if (c >= ' ') kb.text += c;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition => new Vector3(InputState.mouse.x, Screen.height - InputState.mouse.y, 0f);
        public static bool GetMouseButton(int button) => Check(button) && (InputState.held[button] || InputState.down[button]);
        public static bool GetMouseButtonDown(int button) => Check(button) && InputState.down[button];
        public static bool GetMouseButtonUp(int button) => Check(button) && InputState.up[button];
        static bool Check(int button)
        {
            if (button < 0 || button >= InputState.held.Length) throw new ArgumentException("Invalid mouse button index.");
            return true;
        }

        public static bool GetKey(KeyCode key) => InputState.keysHeld.Contains(key) || InputState.keysDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => InputState.keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => InputState.keysUp.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(KeyNames.Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyNames.Parse(name));

        /// <summary>"Mouse ScrollWheel" (positive = up), "Mouse X"/"Mouse Y" (movement this frame); the keyboard axes stay 0.</summary>
        public static float GetAxis(string axisName)
        {
            // Only "Mouse ScrollWheel" is answered here, and any other axis name throws. Unity's
            // default input settings also define "Mouse X", "Mouse Y", "Horizontal" and
            // "Vertical", which read mouse movement and keys there.
            switch (axisName)
            {
                case "Mouse ScrollWheel": return InputState.scroll;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }

    /// <summary>Input as it stands this frame, built by GuiLoop.BeginFrame from the queued input.</summary>
    internal static class InputState
    {
        internal enum Kind { Move, Down, Up, KeyDown, KeyUp, Scroll }
        internal struct Queued { public Kind kind; public Vector2 pos; public int button; public KeyCode key; public char ch; public float amount; }

        internal static readonly List<Queued> pending = new List<Queued>();
        internal static Vector2 mouse = new Vector2(Screen.width / 2f, Screen.height / 2f);   // GUI coords, top-left origin
        internal static readonly bool[] held = new bool[7], down = new bool[7], up = new bool[7];
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        internal static float scroll;
        internal static readonly List<Event> events = new List<Event>();
        static int frame, lastClickFrame = -100, lastClickButton = -1, clickCount;
        static Vector2 lastClickPos;

        static EventModifiers Modifiers()
        {
            EventModifiers m = EventModifiers.None;
            if (keysHeld.Contains(KeyCode.LeftShift) || keysHeld.Contains(KeyCode.RightShift)) m |= EventModifiers.Shift;
            if (keysHeld.Contains(KeyCode.LeftControl) || keysHeld.Contains(KeyCode.RightControl)) m |= EventModifiers.Control;
            if (keysHeld.Contains(KeyCode.LeftAlt) || keysHeld.Contains(KeyCode.RightAlt) || keysHeld.Contains(KeyCode.AltGr)) m |= EventModifiers.Alt;
            if (keysHeld.Contains(KeyCode.LeftCommand) || keysHeld.Contains(KeyCode.RightCommand)) m |= EventModifiers.Command;
            return m;
        }

        static Event Make(EventType t) { var e = new Event(t, mouse); e.modifiers = Modifiers(); return e; }

        /// <summary>Applies the queued input to this frame's state and builds its event list.</summary>
        internal static void Apply()
        {
            frame++;
            Array.Clear(down, 0, down.Length); Array.Clear(up, 0, up.Length);
            keysDown.Clear(); keysUp.Clear(); events.Clear();
            scroll = 0;
            var queue = pending.ToArray();
            pending.Clear();
            foreach (var q in queue)
            {
                switch (q.kind)
                {
                    case Kind.Move:
                    {
                        Vector2 d = q.pos - mouse;
                        mouse = q.pos;
                        int b = Array.IndexOf(held, true);
                        if (b >= 0) { var e = Make(EventType.MouseDrag); e.delta = d; e.button = b; events.Add(e); }
                        break;
                    }
                    case Kind.Down:
                    {
                        held[q.button] = true; down[q.button] = true; keysDown.Add(KeyCode.Mouse0 + q.button); keysHeld.Add(KeyCode.Mouse0 + q.button);
                        bool again = q.button == lastClickButton && frame - lastClickFrame <= 9 && (mouse - lastClickPos).magnitude < 5f;
                        clickCount = again ? clickCount + 1 : 1;
                        lastClickFrame = frame; lastClickButton = q.button; lastClickPos = mouse;
                        var e = Make(EventType.MouseDown); e.button = q.button; e.clickCount = clickCount; events.Add(e);
                        break;
                    }
                    case Kind.Up:
                    {
                        held[q.button] = false; up[q.button] = true; keysUp.Add(KeyCode.Mouse0 + q.button); keysHeld.Remove(KeyCode.Mouse0 + q.button);
                        var e = Make(EventType.MouseUp); e.button = q.button; e.clickCount = clickCount; events.Add(e);
                        break;
                    }
                    case Kind.KeyDown:
                    {
                        if (q.key != KeyCode.None) { keysHeld.Add(q.key); keysDown.Add(q.key); }
                        var e = Make(EventType.KeyDown); e.keyCode = q.key; e.character = q.ch; events.Add(e);
                        TouchScreenKeyboard.Key(q.key, q.ch);
                        break;
                    }
                    case Kind.KeyUp:
                    {
                        if (q.key != KeyCode.None) { keysHeld.Remove(q.key); keysUp.Add(q.key); }
                        var e = Make(EventType.KeyUp); e.keyCode = q.key; events.Add(e);
                        break;
                    }
                    case Kind.Scroll:
                    {
                        scroll += q.amount;
                        var e = Make(EventType.ScrollWheel); e.delta = new Vector2(0f, -q.amount * 30f); events.Add(e);
                        break;
                    }
                }
            }
        }

        /// <summary>Clears what only lasts one frame, so queries between frames see no presses.</summary>
        internal static void EndFrame()
        {
            Array.Clear(down, 0, down.Length); Array.Clear(up, 0, up.Length);
            keysDown.Clear(); keysUp.Clear(); scroll = 0;
        }
    }

    /// <summary>The engine's key names for Input.GetKey(string): "a", "1", "escape", "f5", "left ctrl", "[0]", "mouse 0"...</summary>
    internal static class KeyNames
    {
        static Dictionary<string, KeyCode> map;

        /// <summary>
        /// The map holds only single letters, digits and punctuation. So names such as "space",
        /// "escape", "f5", "left ctrl" or "mouse 0", which Unity accepts for GetKeyDown and
        /// GetKeyUp, throw in this stub.
        /// </summary>
        static Dictionary<string, KeyCode> Map()
        {
            if (map != null) return map;
            var m = new Dictionary<string, KeyCode>();
            for (char c = 'a'; c <= 'z'; c++) m[c.ToString()] = KeyCode.A + (c - 'a');
            for (int i = 0; i <= 9; i++) m[i.ToString()] = KeyCode.Alpha0 + i;
            foreach (char c in "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~") m[c.ToString()] = (KeyCode)c;
            return map = m;
        }

        /// <summary>The key for an engine key name; unknown names throw, as in the engine.</summary>
        internal static KeyCode Parse(string name)
        {
            if (name != null && Map().TryGetValue(name, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        /// <summary>The key that types a character (letters lower-cased), None if there is none.</summary>
        internal static KeyCode ForChar(char c)
        {
            if (c == '\n' || c == '\r') return KeyCode.Return;
            if (c == '\b') return KeyCode.Backspace;
            if (c == '\t') return KeyCode.Tab;
            if (c == ' ') return KeyCode.Space;
            char l = char.ToLowerInvariant(c);
            return Map().TryGetValue(l.ToString(), out KeyCode k) ? k : KeyCode.None;
        }
    }
}
