// Stand-in for Unity's immediate-mode GUI, headless: it lays controls out, records what each pass drew
// (GUI.drawn, for a host to show and aim at) and takes clicks and keys from Event.current. Nothing is painted.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { MouseDown, KeyDown, Repaint, Layout }
    public enum FontStyle { Normal, Bold }
    public enum TextAnchor { MiddleLeft, MiddleCenter }
    public enum TextClipping { Clip }

    public class Event
    {
        public static Event current = new Event();
        public EventType type = EventType.Layout;
        public Vector2 mousePosition;
        public char character;
    }

    public class RectOffset
    {
        /// <summary>
        /// The offsets are dropped, unlike Unity's RectOffset, which keeps them.
        /// </summary>
        public RectOffset(int left, int right, int top, int bottom) { }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public TextClipping clipping;
        public RectOffset border, padding;
        public float fixedHeight;

        public GUIStyle() { }
        /// <summary>
        /// Copies only fixedHeight, unlike Unity, whose copy takes every setting of the other
        /// style.
        /// </summary>
        public GUIStyle(GUIStyle other) { fixedHeight = other.fixedHeight; }
    }

    public class GUISkin
    {
        public GUIStyle window = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle(), textField = new GUIStyle();
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin = new GUISkin();
        // what the passes drew since the host last cleared it: screen rect, kind (label, button, field), text, control name
        public static readonly List<(Rect rect, string kind, string text, string name)> drawn = new List<(Rect, string, string, string)>();
        private static string focus = "";
        internal static string nextName;

        public static void SetNextControlName(string name) { nextName = name; }
        public static void FocusControl(string name) { focus = name; }
        public static string GetNameOfFocusedControl() { return focus; }
        /// <summary>
        /// Empty here, whereas Unity lets the window be dragged by that area.
        /// </summary>
        public static void DragWindow(Rect r) { }
    }

    public class GUILayoutOption
    {
        internal bool height;
        internal float size;
    }

    public static class GUILayout
    {
        private static float left, x, y, rowH, winW;
        private static bool row;

        public static GUILayoutOption Width(float w) { return new GUILayoutOption { size = w }; }
        public static GUILayoutOption Height(float h) { return new GUILayoutOption { height = true, size = h }; }

        public static Rect Window(int id, Rect r, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            left = x = r.x;
            y = r.y;
            winW = r.width;
            foreach (GUILayoutOption o in options) if (!o.height) winW = o.size;
            row = false;
            func(id);
            return new Rect(r.x, r.y, winW, y - r.y);
        }

        public static void BeginHorizontal() { row = true; rowH = 0; }
        public static void EndHorizontal() { row = false; x = left; y += rowH; }
        /// <summary>
        /// Returns the position unchanged and clips nothing, whereas Unity scrolls and clips the
        /// content.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] options) { return pos; }
        public static void EndScrollView() { }

        public static void Space(float px)
        {
            if (row) x += px; else y += px;
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Place("label", text, style, options);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            // Returns true on the MouseDown inside the rect, whereas a Unity button reports its
            // click on mouse up.
            return Place("button", text, style, options).Contains(Event.current.mousePosition) && Event.current.type == EventType.MouseDown;
        }

        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
        {
            string name = GUI.nextName;
            Event e = Event.current;
            if (e.type == EventType.KeyDown && !string.IsNullOrEmpty(name) && name == GUI.GetNameOfFocusedControl())
            {
                if (e.character == '\b') { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
                else if (text.Length < maxLength) text += e.character;
            }
            Rect r = Place("field", text, style, options);
            if (e.type == EventType.MouseDown && r.Contains(e.mousePosition)) GUI.FocusControl(name ?? "");
            return text;
        }

        // the next control's rect: as wide as its Width (else the window), as high as its Height, else its style's fixedHeight, else 20
        private static Rect Place(string kind, string text, GUIStyle style, GUILayoutOption[] options)
        {
            float w = winW, h = style != null && style.fixedHeight > 0 ? style.fixedHeight : 20f;
            foreach (GUILayoutOption o in options)
            {
                if (o.height) h = o.size; else w = o.size;
            }
            Rect r = new Rect(x, y, w, h);
            if (row) { x += w; rowH = Mathf.Max(rowH, h); }
            else y += h;
            GUI.drawn.Add((r, kind, text, GUI.nextName));
            GUI.nextName = null;
            return r;
        }
    }
}
