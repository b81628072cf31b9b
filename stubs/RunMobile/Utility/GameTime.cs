// Stand-in for the RunMobile engine's game clock (not the real engine).
using System.Diagnostics;

namespace RunMobile.Utility
{
    public static class GameTime
    {
        private static long s_now = Read();

        /// <summary>Milliseconds of a monotonic real clock, as of the last UpdateNow.</summary>
        public static long Now { get { return s_now; } }

        public static void UpdateNow()
        {
            s_now = Read();
        }

        private static long Read()
        {
            return Stopwatch.GetTimestamp() * 1000 / Stopwatch.Frequency;
        }
    }
}
