// Stand-in for the RunMobile engine's MathHelper (not the real engine).
using System;

namespace RunMobile.Utility
{
    public static class MathHelper
    {
        private static readonly Random s_random = new Random();

        /// <summary>A whole number from min up to, but not including, max.</summary>
        public static int GetRandomInt(int min, int max)
        {
            return s_random.Next(min, max);
        }

        public static float GetRandomFloat(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }

        /// <summary>True with the given probability (0 to 1).</summary>
        public static bool GetChance(float chance)
        {
            return s_random.NextDouble() < chance;
        }
    }
}
