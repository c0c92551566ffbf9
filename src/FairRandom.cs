using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// Fair integer picks from a shuffle bag, so every value of the range comes up once before any
    /// value repeats (the game draws from one range).
    /// </summary>
    public static class FairRandom
    {
        private static readonly List<int> bag = new List<int>();

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (bag.Count == 0)
            {
                for (var value = minInclusive; value < maxExclusive; value++)
                {
                    bag.Add(value);
                }
            }

            var index = UnityEngine.Random.Range(0, bag.Count);
            var pick = bag[index];
            bag.RemoveAt(index);
            return pick;
        }
    }
}
