using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Vector comparisons for the menus' mouse checks.
    /// </summary>
    public static class MathUtils
    {
        /// <summary>
        /// True when both components are equal within Mathf.Approximately. A Vector3 argument is
        /// compared by its x and y.
        /// </summary>
        public static bool Approximately(Vector2 a, Vector2 b)
        {
            return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
        }
    }
}
