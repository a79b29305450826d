// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, RectOffset), as the debug
// panel uses it. Nothing is drawn: the texts are collected in GUI.drawnTexts, and the host clicks a button by
// its text with GUILayout.Click.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        // Host-side: every text shown by Box, Label and Button in the last frame's OnGUI, in call order.
        public static List<string> drawnTexts = new List<string>();

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static GUISkin skin { get; set; }

        public static void Box(Rect position, string text)
        {
            drawnTexts.Add(text);
        }
    }

    public static class GUILayout
    {
        static readonly List<string> clicks = new List<string>();

        // Host-side: the next Button with this text reports one click.
        public static void Click(string text)
        {
            clicks.Add(text);
        }

        // Layout groups only place what is drawn; with no drawing there is nothing for them to do.
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void Space(float pixels)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GUI.drawnTexts.Add(text);
            return clicks.Remove(text);
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.drawnTexts.Add(text);
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(width);
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly float width;

        internal GUILayoutOption(float width)
        {
            this.width = width;
        }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class RectOffset
    {
        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
    }
}
