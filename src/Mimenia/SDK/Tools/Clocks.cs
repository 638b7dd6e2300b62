using System;
using UnityEngine;

namespace Mimenia.SDK.Tools {
    /// <summary>Unix seconds: the time at start moved on by the engine's real time.</summary>
    public static class Clocks {
        private static readonly long startTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public static long time {
            get { return startTime + (long) Time.realtimeSinceStartup; }
        }

        /// <summary>Seconds until time moves on to its next whole second.</summary>
        public static float tillTick {
            get { return 1f - (Time.realtimeSinceStartup - (long) Time.realtimeSinceStartup); }
        }

        /// <summary>"hh:mm:ss"; a negative count shows as zero.</summary>
        public static string SecToTime(long pSeconds) {
            long seconds = Math.Max(0, pSeconds);
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }
    }
}
