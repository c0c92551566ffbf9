// Stand-in for UnityEngine.Color and ColorUtility (Unity engine): RGBA floats in [0, 1] and their HTML hex form.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
    }

    public static class ColorUtility
    {
        // Uppercase hex without '#', each channel clamped and rounded to a byte: red -> "FF0000".
        public static string ToHtmlStringRGB(Color color) => Byte(color.r) + Byte(color.g) + Byte(color.b);

        private static string Byte(float channel) => ((int)Mathf.Round(Mathf.Clamp01(channel) * 255f)).ToString("X2");
    }
}
