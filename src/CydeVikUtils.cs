namespace CydeVik.Utils
{
    /// <summary>
    /// Array helpers, usable as extensions or as static calls.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// A uniformly random element; the array must not be empty.
        /// </summary>
        public static T GetRandom<T>(this T[] array)
        {
            return array[UnityEngine.Random.Range(0, array.Length)];
        }
    }
}
