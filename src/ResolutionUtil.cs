using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Reads the screen resolution saved as text, such as "1920x1080".
    /// </summary>
    public static class ResolutionUtil
    {
        /// <summary>
        /// A missing or malformed value gives the screen's current resolution, so a game with nothing
        /// saved still finds its size.
        /// </summary>
        public static Resolution ResolutionFromString(string value)
        {
            if (value != null)
            {
                var parts = value.Split('x');
                if (parts.Length == 2 && int.TryParse(parts[0], out var width) && int.TryParse(parts[1], out var height))
                {
                    return new Resolution { width = width, height = height };
                }
            }

            return Screen.currentResolution;
        }
    }
}
