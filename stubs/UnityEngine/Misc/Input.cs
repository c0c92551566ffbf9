// Stand-in for UnityEngine.Input (Unity engine): keyboard state the host sets, with per-frame down edges; no mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> hostHeld = new HashSet<KeyCode>();
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        // Host only: press (held = true) or release a key; the change shows from the next frame on.
        public static void HostSetKey(KeyCode key, bool held)
        {
            if (held)
            {
                hostHeld.Add(key);
            }
            else
            {
                hostHeld.Remove(key);
            }
        }

        internal static void HostBeginFrame()
        {
            var previous = held;
            held = new HashSet<KeyCode>(hostHeld);
            down.Clear();
            down.UnionWith(held);
            down.ExceptWith(previous);
        }

        internal static void HostReset()
        {
            hostHeld.Clear();
            held.Clear();
            down.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetMouseButtonDown(int button) => false;

        public static Vector3 mousePosition => Vector3.zero;
    }
}
