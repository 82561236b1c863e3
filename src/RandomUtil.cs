/*
 * Shares one Random instance across all generators, with exclusive upper bounds as in Random.Next.
 */
using System;

namespace BCJusticeFramework
{
    public static class RandomUtil
    {
        private static readonly Random R = new Random();

        public static int Next(int min, int max)
        {
            return R.Next(min, max);
        }

        public static bool Chance(int percent)
        {
            // A percent of 0 never passes, and 100 or more always does.
            return R.Next(0, 100) < percent;
        }

        public static T Pick<T>(T[] items)
        {
            return items[R.Next(0, items.Length)];
        }
    }
}
