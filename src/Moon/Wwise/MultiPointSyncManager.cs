using System.Collections.Generic;
using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// Keeps shared multi-point emitters keyed by a ulong, so contributors that match can share one
    /// emitter.
    /// </summary>
    public static class MultiPointSyncManager
    {
        public static GameObject GetOrCreateDynamicMultiPointParent() { return default; }
        public static void AddContributor(SoundHost host, MoonWwiseTypes.EventReference evt, object ctx) { }
        public static void RemoveContributor(SoundHost host, MoonWwiseTypes.EventReference evt, object ctx) { }

        /// <summary>
        /// Static and shared, so every sound host reads and writes the same map.
        /// </summary>
        public static Dictionary<ulong, WwiseMultiPointSound> MultiPointContributors;
        private static GameObject s_dynamicMultiPointParent;
    }
}
