// Part of the engine stand-in: the shared IMGUI state (clip stack of scroll views, control ids,
// control names, state objects, the layout cursor) behind GUI, GUILayout and GUIUtility.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class GuiState
    {
        internal struct Clip { public Vector2 offset; public Rect rect; }

        static readonly Rect Unlimited = new Rect(-100000f, -100000f, 200000f, 200000f);
        internal static readonly List<Clip> clips = new List<Clip>();
        /// <summary>Where GUILayout puts its next control: one screen-wide vertical layout per OnGUI call.</summary>
        internal static float layoutY;
        internal static MonoBehaviour behaviour;
        static readonly Dictionary<MonoBehaviour, int> ownerIds = new Dictionary<MonoBehaviour, int>();
        static int idBase = 0, idCounter = 0;
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal static string nextName, pendingFocus;
        static readonly Dictionary<(Type, int), object> stateObjects = new Dictionary<(Type, int), object>();

        /// <summary>Resets the per-behaviour state before one OnGUI call.</summary>
        internal static void BeginBehaviour(MonoBehaviour b)
        {
            behaviour = b;
            if (!ownerIds.TryGetValue(b, out idBase)) { idBase = (ownerIds.Count + 1) * 100000; ownerIds[b] = idBase; }
            idCounter = 0;
            nextName = null;
            clips.Clear();
            layoutY = 0f;
        }

        internal static void EndBehaviour() { behaviour = null; }

        static Clip Top => clips.Count > 0 ? clips[clips.Count - 1] : new Clip { offset = Vector2.zero, rect = Unlimited };
        internal static Vector2 ToLocal(Vector2 screen) => screen - Top.offset;
        internal static Vector2 ToScreen(Vector2 local) => local + Top.offset;
        internal static Rect ToScreen(Rect r) { Vector2 o = Top.offset; return new Rect(r.x + o.x, r.y + o.y, r.width, r.height); }
        internal static Rect ClipRect => Top.rect;

        internal static void PushClip(Rect screenRect, Vector2 offset)
        {
            Rect parent = Top.rect;
            float x0 = Math.Max(parent.xMin, screenRect.xMin), y0 = Math.Max(parent.yMin, screenRect.yMin);
            float x1 = Math.Min(parent.xMax, screenRect.xMax), y1 = Math.Min(parent.yMax, screenRect.yMax);
            clips.Add(new Clip { offset = offset, rect = new Rect(x0, y0, Math.Max(0, x1 - x0), Math.Max(0, y1 - y0)) });
        }

        internal static void PopClip()
        {
            if (clips.Count == 0) { Debug.LogError("GUI Error: You are popping more GUIClips than you are pushing. Make sure they are balanced."); return; }
            clips.RemoveAt(clips.Count - 1);
        }

        /// <summary>True when the current event's mouse position is inside the rect (local coords) and inside the visible clip.</summary>
        internal static bool Hit(Rect local)
        {
            Event e = Event.current;
            if (e == null) return false;
            Vector2 m = e.screenMouse;
            Rect s = ToScreen(local);
            return s.Contains(m) && Top.rect.Contains(m);
        }

        /// <summary>Takes the next control id of the running behaviour and gives it the name set by SetNextControlName.</summary>
        internal static int NextId()
        {
            int id = idBase + (++idCounter);
            if (nextName != null)
            {
                names[id] = nextName;
                if (pendingFocus != null && pendingFocus == nextName) { GUIUtility.keyboardControl = id; pendingFocus = null; }
                nextName = null;
            }
            else names.Remove(id);
            return id;
        }

        internal static object StateObject(Type t, int id)
        {
            if (!stateObjects.TryGetValue((t, id), out object o) || o == null || o.GetType() != t)
            {
                o = Activator.CreateInstance(t);
                stateObjects[(t, id)] = o;
            }
            return o;
        }

        internal static int FindNamed(string name)
        {
            foreach (var kv in names) if (kv.Value == name) return kv.Key;
            return 0;
        }
    }
}
