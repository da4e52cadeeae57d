// Part of the engine stand-in: Event, the IMGUI event that OnGUI sees as Event.current.
namespace UnityEngine
{
    public sealed class Event
    {
        internal Vector2 screenMouse;   // position in screen GUI space (top-left origin), before groups/scroll views
        EventType m_Type;

        internal Event(EventType t, Vector2 screenPos) { m_Type = t; rawType = t; screenMouse = screenPos; }

        /// <summary>The event OnGUI is processing; null outside OnGUI.</summary>
        public static Event current { get; set; }

        public EventType type { get => m_Type; set => m_Type = value; }
        /// <summary>The type the event was created with, before Use().</summary>
        public EventType rawType { get; private set; }
        /// <summary>Mouse position in the current GUI space (top-left origin, inside groups and scroll views).</summary>
        public Vector2 mousePosition { get => GuiState.ToLocal(screenMouse); set => screenMouse = GuiState.ToScreen(value); }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public EventModifiers modifiers { get; set; }

        bool Mod(EventModifiers m) => (modifiers & m) != 0;
        void SetMod(EventModifiers m, bool on) { if (on) modifiers |= m; else modifiers &= ~m; }
        public bool shift { get => Mod(EventModifiers.Shift); set => SetMod(EventModifiers.Shift, value); }
        public bool control { get => Mod(EventModifiers.Control); set => SetMod(EventModifiers.Control, value); }
        public bool alt { get => Mod(EventModifiers.Alt); set => SetMod(EventModifiers.Alt, value); }

        public bool isMouse => m_Type == EventType.MouseDown || m_Type == EventType.MouseUp || m_Type == EventType.MouseMove
            || m_Type == EventType.MouseDrag || m_Type == EventType.ContextClick || m_Type == EventType.MouseEnterWindow || m_Type == EventType.MouseLeaveWindow;
        public bool isKey => m_Type == EventType.KeyDown || m_Type == EventType.KeyUp;

        /// <summary>Marks the event used: later OnGUI calls see EventType.Used. Ignored for Layout and Repaint, as in the engine.</summary>
        public void Use()
        {
            if (m_Type == EventType.Repaint || m_Type == EventType.Layout) return;
            m_Type = EventType.Used;
        }

        public override string ToString() =>
            isKey ? "Event:" + m_Type + "   Character:" + (int)character + "   Modifiers:" + modifiers + "   KeyCode:" + keyCode
                  : "Event:" + m_Type + "   mousePosition:" + screenMouse + "   button:" + button;
    }
}
