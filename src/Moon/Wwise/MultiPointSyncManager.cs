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
        public static GameObject GetOrCreateDynamicMultiPointParent()
        {
            if (s_dynamicMultiPointParent == null)
                s_dynamicMultiPointParent = new GameObject("DynamicMultiPoints");
            return s_dynamicMultiPointParent;
        }

        /// <summary>
        /// Adds the host's transform as a point of the event's shared emitter; the first contributor
        /// creates the emitter under the dynamic parent with its point and posts the event on it.
        /// </summary>
        public static void AddContributor(SoundHost host, MoonWwiseTypes.EventReference evt, object ctx)
        {
            var key = evt.GetId(ctx);
            if (MultiPointContributors.TryGetValue(key, out var emitter))
            {
                emitter.AddPosition(host.transform, false);
                return;
            }

            var go = new GameObject($"{evt.Name}_MultiPoint");
            go.transform.SetParent(GetOrCreateDynamicMultiPointParent().transform);
            go.SetActive(false);
            emitter = go.AddComponent<WwiseMultiPointSound>();
            emitter.RoomTonePositionType = AkMultiPositionType.MultiPositionType_MultiSources;
            emitter.PointTransforms.Add(host.transform);
            go.SetActive(true);
            MultiPointContributors.Add(key, emitter);
            evt.Post(emitter.Id, ctx);
        }

        /// <summary>
        /// Removes the host's point; the last contributor to leave destroys the emitter, which stops
        /// its sound with that host's stop fade.
        /// </summary>
        public static void RemoveContributor(SoundHost host, MoonWwiseTypes.EventReference evt, object ctx)
        {
            var key = evt.GetId(ctx);
            if (!MultiPointContributors.TryGetValue(key, out var emitter))
                return;

            if (emitter.PointTransforms.Count > 1)
            {
                emitter.RemovePosition(host.transform, false);
                return;
            }

            MultiPointContributors.Remove(key);
            emitter.StopFadeTime = host.StopFadeTime;
            emitter.StopFadeCurve = host.StopFadeCurve;
            Object.Destroy(emitter.gameObject);
        }

        /// <summary>
        /// Static and shared, so every sound host reads and writes the same map.
        /// </summary>
        public static Dictionary<ulong, WwiseMultiPointSound> MultiPointContributors = new Dictionary<ulong, WwiseMultiPointSound>();
        private static GameObject s_dynamicMultiPointParent;
    }
}
