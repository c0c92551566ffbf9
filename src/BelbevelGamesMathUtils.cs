using UnityEngine;

namespace BelbevelGames.Utils
{
    /// <summary>
    /// Float comparison with an explicit tolerance.
    /// </summary>
    public static class MathUtils
    {
        public static bool Approximately(float a, float b, float tolerance)
        {
            return Mathf.Abs(a - b) <= tolerance;
        }
    }
}
