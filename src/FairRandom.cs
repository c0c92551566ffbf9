using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// Fair integer picks: each range keeps a shuffle bag, so every value of the range comes up once
    /// before any value repeats.
    /// </summary>
    public static class FairRandom
    {
        private static readonly Dictionary<(int, int), List<int>> bags = new Dictionary<(int, int), List<int>>();

        public static int Range(int minInclusive, int maxExclusive)
        {
            // An empty range gives min, as UnityEngine.Random.Range does.
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }

            var key = (minInclusive, maxExclusive);
            if (!bags.TryGetValue(key, out var bag))
            {
                bag = new List<int>();
                bags[key] = bag;
            }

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
