/*
 * Holds the state of one position sync slot for WwiseSyncProcessor: the bound host, the last
 * position seen, a set of effector ids, and whether the host changed this frame. Reset clears the
 * Effectors set without replacing it, so the set must be assigned before Reset or Bind is called.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 1591
namespace Moon.Wwise
{
    public class PositionSyncTask
    {
        /// <summary>
        /// Ids are unchanged by Bind and Reset, so the zone code sees the same Id for a reused
        /// slot.
        /// </summary>
        public readonly int Id;
        public int FrameQuantinization;
        public SoundHostReference Host;
        public PositioningCache CachedPositioning;
        public HashSet<int> Effectors;
        public bool HasChangedThisFrame;

        public PositionSyncTask(int id)
        {
            Id = id;
        }

        public bool IsValid => Host.IsBound && Host.Get().Value.IsNotDestroyed;

        /// <summary>
        /// Because this is always true, DefragmentPositionTasks skips invalid slots and never ends
        /// its scan early.
        /// </summary>
        public bool ShouldBeUpdatedThisFrame => true;

        /// <summary>
        /// Clears the host, the cache and the Effectors set, so a slot that is rebound starts afresh.
        /// </summary>
        public void Reset()
        {
            Host = default;
            CachedPositioning = default;
            Effectors.Clear();
            HasChangedThisFrame = false;
        }

        public void Bind(SoundHostReference host, int frameQuantinization)
        {
            Reset();
            Host = host;
            FrameQuantinization = frameQuantinization;
        }

        /// <summary>
        /// An immutable snapshot of the last position seen. The default value has IsInitialized
        /// false, so a reset or new slot is sent on its first update.
        /// </summary>
        public readonly struct PositioningCache
        {
            public readonly bool IsInitialized;
            public readonly Vector3 Position;
            public readonly Vector3 Front;
            public readonly Vector3 Top;

            public PositioningCache(bool isInitialized, Vector3 position, Vector3 front, Vector3 top)
            {
                this.Position = position;
                this.Front = front;
                this.Top = top;
                this.IsInitialized = isInitialized;
            }

            public PositioningCache AsInitialized => new PositioningCache(true, Position, Front, Top);
            public PositioningCache AsNotInitialized => new PositioningCache(false, Position, Front, Top);
        }
    }
}
