// Plain stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, GUIContent, GUISkin,
// GUIStyle, Event). Nothing is drawn; GUI.Button answers true on the mouse-down event that falls
// inside its rect, and GUI.tooltip is the tooltip of the control under the mouse. GUI.Window
// calls its window function, as Unity does; GUI.WindowsDrawn (the stand-in's own) holds the titles
// of the windows the last frame's OnGUI drew. GUILayout places nothing: its buttons answer false
// and its toggles, sliders and scroll views give back the value they were given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12, Ignore = 11 }

    public class Event
    {
        static Event s_current = new Event { type = EventType.Repaint };
        public static Event current { get { return s_current; } set { s_current = value ?? new Event { type = EventType.Repaint }; } }

        public EventType type;
        public Vector2 mousePosition;
        public bool shift, control, alt;
        public void Use() { type = EventType.Used; }
    }

    public class GUIContent
    {
        public string text;
        public Texture image;
        public string tooltip;
        public GUIContent(string text) : this(text, null, "") { }
        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
        public GUIContent(Texture image) : this("", image, "") { }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyle() { }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), textField = new GUIStyle(), toggle = new GUIStyle(), window = new GUIStyle();
    }

    public static class GUI
    {
        static string s_tooltip = "";
        static GUISkin s_skin;
        public static GUISkin skin { get { return s_skin ?? (s_skin = ScriptableObject.CreateInstance<GUISkin>()); } set { s_skin = value; } }
        public static Color color = Color.white;
        public static bool enabled = true;

        public static string tooltip { get { return s_tooltip; } set { s_tooltip = value ?? ""; } }

        // The stand-in's own: EngineLoop calls it before each OnGUI pass.
        internal static void BeginPass() { s_tooltip = ""; }

        static readonly HashSet<string> s_windows = new HashSet<string>();
        public static ICollection<string> WindowsDrawn { get { return s_windows; } }
        // The stand-in's own: EngineLoop calls it before a frame's OnGUI.
        internal static void BeginFrame() { s_windows.Clear(); }

        static bool Hover(Rect position, GUIContent content)
        {
            bool inside = position.Contains(Event.current.mousePosition);
            if (inside && content != null && !string.IsNullOrEmpty(content.tooltip)) s_tooltip = content.tooltip;
            return inside;
        }

        public static void Label(Rect position, string text) { Label(position, new GUIContent(text)); }
        public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image)); }
        public static void Label(Rect position, GUIContent content) { Hover(position, content); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text)); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Label(position, content); }

        public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text)); }
        public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image)); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text)); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Button(position, content); }
        public delegate void WindowFunction(int id);

        // Calls the window function with the window's id, as Unity does on each GUI event.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            s_windows.Add(text);
            if (func != null) func(id);
            return clientRect;
        }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, text); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { return Window(id, clientRect, func, content.text); }
        /// <summary>
        /// The body is empty: in Unity this lets the player drag the window by the given area,
        /// while here no window moves and Window returns the rect it was given.
        /// </summary>
        public static void DragWindow(Rect position) { }

        public static bool Button(Rect position, GUIContent content)
        {
            Event e = Event.current;
            // The button answers on the mouse-down itself and uses the event, so a second button
            // under the same point in that pass gets false; Unity's GUI.Button answers instead on
            // the mouse-up that follows a press inside it.
            if (!Hover(position, content) || !enabled || e.type != EventType.MouseDown) return false;
            e.Use();
            return true;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string m_kind;
        internal readonly object m_value;
        internal GUILayoutOption(string kind, object value) { m_kind = kind; m_value = value; }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Space(float pixels) { }

        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return false; }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        /// <summary>
        /// The selection never changes in this stub; in Unity a click on another button of the
        /// toolbar returns that button's index.
        /// </summary>
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return selected; }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
