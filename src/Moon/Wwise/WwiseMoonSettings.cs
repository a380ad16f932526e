/*
 * Mutable static limits: controlled events, the artificial host id range and count, and sync and
 * zone task maxima.
 */
using UnityEngine;

namespace Moon.Wwise
{
    public static class WwiseMoonSettings
    {
        public static int MaxControlledEvents = 64;
        /// <summary>
        /// 1UL &lt;&lt; 48 equals 281,474,976,710,656.
        /// </summary>
        public static ulong ArtificialSoundHostIdRange = 1UL << 48;
        public static int MaxArtificialSoundHosts = 16;
        public static int MaxListenerSyncTasks = 8;
        public static int MaxEmitterZoneTasks = 32;
        public static int MaxListenerZoneTasks = 32;
        public static int MaxPositionSyncTasks = 256;
        public static int MaxRtpcSyncTasks = 128;
    }
}
