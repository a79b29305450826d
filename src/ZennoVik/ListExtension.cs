using System.Collections.Generic;

namespace ZennoVik
{
    public static class ListExtension
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates), each order equally likely.
        /// </summary>
        public static void Shuffle<T>(this List<T> self)
        {
            for (int i = self.Count - 1; 0 < i; --i)
            {
                // The integer Range excludes its upper bound, so j runs from 0 to i.
                int j = UnityEngine.Random.Range(0, i + 1);
                T value = self[i];
                self[i] = self[j];
                self[j] = value;
            }
        }

        /// <summary>
        /// One element picked at random; an empty list throws.
        /// </summary>
        public static T GetRandom<T>(this List<T> self)
        {
            return self[UnityEngine.Random.Range(0, self.Count)];
        }
    }
}
