// Stand-in for UnityEngine.Debug, Gizmos and GUI (Unity engine): log lines go to the console; drawing is a no-op (no renderer),
// but GUI keeps the textures drawn in the frame's OnGUI for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));

        public static void Log(object message, Object context) => Log(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));

        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }

    public static class GUI
    {
        // Host only: the textures drawn in this frame's OnGUI (Engine.Step clears it before sending OnGUI).
        public static readonly List<Texture> HostDrawn = new List<Texture>();

        public static void Label(Rect position, string text)
        {
        }

        public static void DrawTexture(Rect position, Texture image) => HostDrawn.Add(image);
    }
}
