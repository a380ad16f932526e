using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// Static limits shared by the whole audio layer, including task counts per kind of sync.
    /// </summary>
    public static class WwiseMoonSettings
    {
        public static int MaxControlledEvents;
        /// <summary>
        /// Separate from MaxArtificialSoundHosts: one is a ulong id range and the other is an int
        /// count.
        /// </summary>
        public static ulong ArtificialSoundHostIdRange;
        public static int MaxArtificialSoundHosts;
        public static int MaxListenerSyncTasks;
        public static int MaxEmitterZoneTasks;
        public static int MaxListenerZoneTasks;
        public static int MaxPositionSyncTasks;
        public static int MaxRtpcSyncTasks;
    }
}
