// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, RectOffset), as the debug
// panel uses it. Nothing is drawn; a Button reports a click that a test's own call gave with GUILayout.Click (the
// player never runs a debug build, so only tests show the panel).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static Matrix4x4 matrix { get; set; }
        public static GUISkin skin { get; set; }

        public static void Box(Rect position, string text)
        {
        }
    }

    public static class GUILayout
    {
        static readonly List<string> clicks = new List<string>();

        // The next Button with this text reports one click.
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
            return clicks.Remove(text);
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }

    public class GUIStyle
    {
        public RectOffset padding { get; set; }
    }

    public class RectOffset
    {
        public RectOffset(int left, int right, int top, int bottom)
        {
        }
    }

    public sealed class GUISkin : ScriptableObject
    {
    }
}
