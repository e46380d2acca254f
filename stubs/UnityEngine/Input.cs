/*
 * Stand-in for the Unity engine's input and immediate-mode GUI. Input holds what the host sets:
 * the mouse, typed text, touches and the on-screen keyboard. GUI and GUILayout draw nothing; each
 * call is recorded in GUI.drawn, the list of the frame's OnGUI calls, for the host to read.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended = 3, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Vector3 mousePosition;      // host
        public static bool mouseButtonHeld;       // host: the left button
        public static string inputString = "";    // host
        public static Touch[] touches = new Touch[0];   // host
        public static bool multiTouchEnabled;

        public static bool GetMouseButton(int p_button) { return p_button == 0 && mouseButtonHeld; }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            mouseButtonHeld = false;
            inputString = "";
            touches = new Touch[0];
            TouchScreenKeyboard.last = null;
        }
    }

    public enum TouchScreenKeyboardType { Default }

    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard last;   // host: the keyboard opened last
        public string text;
        public bool active;

        public static TouchScreenKeyboard Open(string p_text, TouchScreenKeyboardType p_type)
        {
            last = new TouchScreenKeyboard { text = p_text, active = true };
            return last;
        }
    }

    public struct GUIRecord
    {
        public string kind;
        public Rect rect;
        public Texture texture;
        public string text;
    }

    public static class GUI
    {
        public static readonly List<GUIRecord> drawn = new List<GUIRecord>();   // host reads

        internal static void Record(string p_kind, Rect p_rect, Texture p_texture, string p_text)
        {
            drawn.Add(new GUIRecord { kind = p_kind, rect = p_rect, texture = p_texture, text = p_text });
        }

        public static void DrawTexture(Rect p_rect, Texture p_texture) { Record("DrawTexture", p_rect, p_texture, null); }
        public static void Label(Rect p_rect, string p_text) { Record("Label", p_rect, null, p_text); }
    }

    public class GUILayoutOption
    {
        internal float width = -1, height = -1;
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) { return new GUILayoutOption { width = w }; }
        public static GUILayoutOption Height(float h) { return new GUILayoutOption { height = h }; }

        public static void BeginArea(Rect p_rect) { GUI.Record("BeginArea", p_rect, null, null); }
        public static void EndArea() { GUI.Record("EndArea", new Rect(), null, null); }

        /// Recorded with the size its options give; the scroll position comes back unchanged.
        public static Vector2 BeginScrollView(Vector2 p_scroll, params GUILayoutOption[] p_options)
        {
            Rect r = new Rect(p_scroll.x, p_scroll.y, 0, 0);
            foreach (GUILayoutOption o in p_options)
            {
                if (o.width >= 0) r.width = o.width;
                if (o.height >= 0) r.height = o.height;
            }
            GUI.Record("BeginScrollView", r, null, null);
            return p_scroll;
        }

        public static void EndScrollView() { GUI.Record("EndScrollView", new Rect(), null, null); }
    }
}
