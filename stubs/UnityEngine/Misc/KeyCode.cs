// Stand-in for UnityEngine.KeyCode (Unity engine): the keyboard keys that the key tables and the code name.
namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Backspace, Return, Escape, Space, Period,
        A, B, C, D, E, F, G, I, J, K, L, M, N, O, P, Q, R, S, U, V, W,
        Keypad5,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl
    }
}
