/*
 * Zone processor that tracks which sound hosts are inside each active zone by testing host
 * positions against the zone's axis-aligned bounds. Each zone's data holds a set of host
 * references; a frame's processing first drops hosts whose reference went invalid, then adds,
 * updates or removes hosts by position, invoking the zone's enter, update and exit callbacks.
 * Tearing down a zone or resetting a listener exits the affected hosts with a forced reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Moon.Wwise
{
    public class ExampleZoneProcessor : ZoneProcessor<LZData, EZData>
    {
        protected override LZData InitializeListenerZoneTask(LZData data, AudioListenerZone audioListenerZone)
        {
            // Any incoming data is discarded; each zone starts with an empty set.
            return new LZData { Inside = new HashSet<SoundHostReference>() };
        }

        protected override EZData InitializeEmitterZoneTask(EZData zone, AudioEmitterZone audioEmitterZone)
        {
            return new EZData { Inside = new HashSet<SoundHostReference>() };
        }

        /// <summary>
        /// A zone that goes away sees every host still inside it exit.
        /// </summary>
        protected override void TearDownListenerZoneTask(LZData data, AudioListenerZoneReference zone, PositionSyncTask[] positionTasks, int validPositionTasksSize)
        {
            // forceReset is true here, unlike a normal bounds exit during processing.
            foreach (var host in data.Inside)
                zone.Zone.OnListenerExitsZone(host.Host, true);
        }

        protected override void TearDownEmitterZoneTask(EZData data, AudioEmitterZoneReference zone, PositionSyncTask[] positionTasks, int validPositionTasksSize)
        {
            foreach (var host in data.Inside)
                zone.Zone.OnEmitterExitsZone(host.Host);
        }

        protected override void ProcessZoneTasks(ListenerZoneTask[] listenerZoneTasks, EmitterZoneTask[] emitterZoneTasks, PositionSyncTask[] positionTasks, int validPositionTasksSize)
        {
            // Only the first m_validListenerZoneTasksSize entries, a count kept by the base class,
            // are treated as live.
            for (int i = 0; i < m_validListenerZoneTasksSize; i++)
            {
                var task = listenerZoneTasks[i];
                var zone = task.Zone.Zone;
                // Invalid zones and zones not scheduled for this frame keep their sets unchanged
                // until a later frame.
                if (task.IsValid && task.ShouldBeUpdatedThisFrame)
                    Track(task.Data.Inside, zone.Bounds(), true, positionTasks, validPositionTasksSize,
                        zone.OnListenerEnteredZone, zone.OnListenerUpdateZone, host => zone.OnListenerExitsZone(host, false));
            }

            for (int i = 0; i < m_validEmitterZoneTasksSize; i++)
            {
                var task = emitterZoneTasks[i];
                var zone = task.Zone.Zone;
                if (task.IsValid && task.ShouldBeUpdatedThisFrame)
                    Track(task.Data.Inside, zone.Bounds(), false, positionTasks, validPositionTasksSize,
                        zone.OnEmitterEnteredZone, zone.OnEmitterUpdate, zone.OnEmitterExitsZone);
            }
        }

        /// <summary>
        /// Listener zones track the listeners' tasks, emitter zones the others'. A host whose task
        /// went invalid or whose position left the bounds exits; one inside enters once and then
        /// gets an update with its distances from the zone's centre on every processed frame.
        /// </summary>
        static void Track(HashSet<SoundHostReference> inside, Bounds bounds, bool listeners, PositionSyncTask[] positionTasks, int validPositionTasksSize,
            Action<ISoundHost> enter, Action<ISoundHost, Vector3, bool> update, Action<ISoundHost> exit)
        {
            // Stale hosts are removed first, so their exit fires even though their position is no
            // longer read.
            inside.RemoveWhere(host =>
            {
                if (host.IsValid)
                    return false;
                exit(host.Host);
                return true;
            });

            for (int i = 0; i < validPositionTasksSize; i++)
            {
                var task = positionTasks[i];
                // A listener zone skips non-listener hosts, and an emitter zone skips listeners.
                if (!task.IsValid || task.Host.Get().Value.IsListener != listeners)
                    continue;

                var position = task.Host.Get().Value.Position.position;
                if (bounds.Contains(position))
                {
                    // HashSet.Add is true only on first insertion, so enter fires once per stay,
                    // followed by an update on that same frame.
                    if (inside.Add(task.Host))
                        enter(task.Host.Host);
                    // Distances are the offset from the centre, e.g. position (5, 0, 2) with
                    // centre (4, 0, 0) gives (1, 0, 2); the flag is true when the position differs
                    // from the cached one.
                    update(task.Host.Host, position - bounds.center, position != task.CachedPositioning.Position);
                }
                else if (inside.Remove(task.Host))
                    exit(task.Host.Host);
            }
        }

        /// <summary>
        /// The listener leaves every zone it is in, with its tracking reset, and enters again on the
        /// zones' next update.
        /// </summary>
        public override void ResetListenerTracking(ISoundHost listener, ListenerZoneTask[] listenerTasks, PositionSyncTask[] positionTasks)
        {
            for (int i = 0; i < m_validListenerZoneTasksSize; i++)
            {
                var task = listenerTasks[i];
                // RemoveWhere returns the number removed, so the callbacks run only for zones that
                // had the listener inside.
                if (task.IsValid && task.Data.Inside.RemoveWhere(host => host.Host == listener) > 0)
                {
                    task.Zone.Zone.OnListenerExitsZone(listener, true);
                    task.Zone.Zone.ResetAdditionalTracking();
                }
            }
        }

        public override void DefragmentStructures()
        {
            // Adds nothing to the base behaviour.
            base.DefragmentStructures();
        }
    }
}
