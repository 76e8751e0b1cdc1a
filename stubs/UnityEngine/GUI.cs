// Stands in for the Unity engine's immediate-mode GUI: the renderer writes each label as one line
// to standard output, with its position.
using System;

namespace UnityEngine
{
    public struct Color
    {
        public static Color black => new Color();
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        public static Color contentColor;
        public static GUISkin skin = new GUISkin();

        public static void Label(Rect position, string text)
        {
            Console.WriteLine("[label at " + position.x + "," + position.y + "] " + text);
        }
    }
}
