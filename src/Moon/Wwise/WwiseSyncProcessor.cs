/*
 * Runs the per-frame sync between sound hosts and the Wwise sound engine, using fixed pools of
 * RTPC and position slots, a zone processor and an optional listener processor. Both processors
 * are attached before Initialize, which builds the pools and initializes them. Register methods
 * bind the lowest free slot and raise a high-water mark, and Update walks only the slots below it,
 * in the order zones, positions, RTPCs, listeners. A value is sent only when it changed, on a
 * frame its quantization allows, and when the performance budget agrees; a refused send is retried
 * later.
 */
using System;
using System.Runtime.InteropServices;
using Moon.Wwise;
using UnityEngine;

#pragma warning disable 1591
namespace Moon.Wwise
{
    public class WwiseSyncProcessor
    {
        /// <summary>
        /// Because this is static, it pauses Update for every instance. While it is set, positions,
        /// RTPCs and listeners stop syncing too, not only zones.
        /// </summary>
        public static bool DisableZoneSync = false;

        /// <summary>
        /// One RTPC slot: a getter polled on sync frames, an optional host, the RTPC to write and
        /// the last value sent.
        /// </summary>
        class RtpcSyncTask
        {
            public readonly int Id;

            public Func<float> Getter { get; private set; }
            public SoundHostReference Host { get; private set; }
            public Moon.Wwise.MoonWwiseTypes.RtpcReference Target { get; private set; }
            public float CachedValue { get; set; }
            public int FrameQuantinization { get; private set; }

            public RtpcSyncTask(int id)
            {
                Id = id;
            }

            /// <summary>
            /// A slot with no bound host sets the RTPC globally, on game object 0.
            /// </summary>
            public bool IsGlobal => !Host.IsBound;

            public bool IsValid => Getter != null && (IsGlobal || Host.Get().Value.IsNotDestroyed);

            public bool ShouldBeUpdatedThisFrame => true;

            /// <summary>
            /// Unbinds the task; the cached value goes back to the sentinel, so the first value of
            /// the next binding counts as a change.
            /// </summary>
            public void Reset()
            {
                Getter = null;
                Host = default;
                Target = null;
                CachedValue = float.MinValue;
            }

            public void Bind(Moon.Wwise.MoonWwiseTypes.RtpcReference target, Func<float> getter, [Optional] SoundHostReference host, int frameQuantinization = 1)
            {
                Reset();
                this.Host = host;
                this.Target = target;
                this.Getter = getter;
                this.FrameQuantinization = frameQuantinization;
            }
        }

        RtpcSyncTask[] m_rtpcSyncTasks;
        PositionSyncTask[] m_positionSyncTasks;
        ZoneProcessor m_zoneProcessor;
        IListenerSyncProcessor m_listenerSyncProcessor;

        /// <summary>
        /// These are high-water marks, one past the highest slot bound. The position mark shrinks
        /// only in DefragmentPositionTasks and the RTPC mark never does. Freed slots below a mark
        /// are therefore still walked and counted by the Active properties.
        /// </summary>
        int m_validPositionSyncsSize,
            m_validRTPCSyncTaskSize;

        public int ActivePositionSyncs => m_validPositionSyncsSize;
        public int MaxPositionSyncs => m_positionSyncTasks.Length;

        public int ActiveRTPCTasks => m_validRTPCSyncTaskSize;
        public int MaxRTPCTasks => m_rtpcSyncTasks.Length;

        public int ActiveListenerZones => m_zoneProcessor.ActiveListenerZones;
        public int MaxListenerZones => m_zoneProcessor.MaxListenerZones;

        public int ActiveEmitterZones => m_zoneProcessor.ActiveEmitterZones;
        public int MaxEmitterZones => m_zoneProcessor.MaxEmitterZones;

        public void UseZoneSyncProcessor(ZoneProcessor processor)
        {
            if (m_zoneProcessor != null)
                Debug.LogWarning("[Wwise] Overriding Zone sync processor with a different instance!");

            m_zoneProcessor = processor;
        }

        public IListenerSyncProcessor ListenerSyncProcessor => m_listenerSyncProcessor;

        /// <summary>
        /// Call this before Initialize, or the processor is never initialized.
        /// </summary>
        public void UseListenerProcessor(IListenerSyncProcessor processor)
        {
            m_listenerSyncProcessor = processor;
        }

        /// <summary>
        /// The zone processor is initialized without a null check, so UseZoneSyncProcessor must
        /// come first. A null configuration builds nothing.
        /// </summary>
        public void Initialize(AkWwiseInitializationSettings config)
        {
            if (config == null)
                return;

            m_rtpcSyncTasks = new RtpcSyncTask[WwiseMoonSettings.MaxRtpcSyncTasks];
            for (int i = 0; i < m_rtpcSyncTasks.Length; i++)
                m_rtpcSyncTasks[i] = new RtpcSyncTask(i + 1);

            m_positionSyncTasks = new PositionSyncTask[WwiseMoonSettings.MaxPositionSyncTasks];
            for (int i = 0; i < m_positionSyncTasks.Length; i++)
                m_positionSyncTasks[i] = new PositionSyncTask(i + 1) { Effectors = new System.Collections.Generic.HashSet<int>() };

            m_zoneProcessor.Initialize(config);

            if (m_listenerSyncProcessor != null)
                m_listenerSyncProcessor.Initialize(config);
        }

        /// <summary>
        /// Binds the first free slot. With slots 0 to 2 in use and a mark of 3, binding slot 3
        /// raises the mark to 4.
        /// </summary>
        public void RegisterRTPCSync(Moon.Wwise.MoonWwiseTypes.RtpcReference target, Func<float> getter, ISoundHost host, int frameQuantinization = 1)
        {
            for (int i = 0; i < m_rtpcSyncTasks.Length; i++)
                if (m_rtpcSyncTasks[i].IsValid == false)
                {
                    m_rtpcSyncTasks[i].Bind(target, getter, new SoundHostReference(host), frameQuantinization);
                    if (i >= m_validRTPCSyncTaskSize)
                        m_validRTPCSyncTaskSize = i + 1;
                    return;
                }

            Debug.LogError("[Wwise] RTPC Tasks buffer is full; unable to allocate!");
        }

        /// <summary>
        /// Global variant: the slot has no host, so the RTPC is set on game object 0.
        /// </summary>
        public void RegisterRTPCSync(Moon.Wwise.MoonWwiseTypes.RtpcReference target, Func<float> getter, int frameQuantinization = 1)
        {
            for (int i = 0; i < m_rtpcSyncTasks.Length; i++)
                if (m_rtpcSyncTasks[i].IsValid == false)
                {
                    m_rtpcSyncTasks[i].Bind(target, getter, default, frameQuantinization);
                    if (i >= m_validRTPCSyncTaskSize)
                        m_validRTPCSyncTaskSize = i + 1;
                    return;
                }

            Debug.LogError("[Wwise] RTPC Tasks buffer is full; unable to allocate!");
        }

        public void RegisterPositionSync(ISoundHost host, int frameQuantinization = 1)
        {
            // The active range grows as in RegisterRTPCSync, so the new task is updated from the
            // next frame on.
            for (int i = 0; i < m_positionSyncTasks.Length; i++)
                if (m_positionSyncTasks[i].IsValid == false)
                {
                    m_positionSyncTasks[i].Bind(new SoundHostReference(host), frameQuantinization);
                    if (i >= m_validPositionSyncsSize)
                        m_validPositionSyncsSize = i + 1;
                    return;
                }

            Debug.LogError("[Wwise] Position Tasks buffer is full; unable to allocate!");
        }

        public void RegisterListenerZoneSync(AudioListenerZone zone, int frameQuantization = 1)
        {
            if (m_zoneProcessor == null)
            {
                Debug.LogError("[Wwise] Tried registering a Listener Zone without any zone processor!");
                return;
            }
            m_zoneProcessor.RegisterListenerZoneTask(zone, frameQuantization);
        }

        public void RegisterEmitterZoneSync(AudioEmitterZone zone, int frameQuantization = 1)
        {
            if (m_zoneProcessor == null)
            {
                Debug.LogError("[Wwise] Tried registering a Emitter Zone without any zone processor!");
                return;
            }

            m_zoneProcessor.RegisterEmitterZoneTask(zone, frameQuantization);
        }

        public void RegisterListenerSync(ISoundHost soundListener)
        {
            if (m_listenerSyncProcessor == null)
                return;

            m_listenerSyncProcessor.RegisterListenerSync(soundListener);
        }

        /// <summary>
        /// The whole pool is passed, not only the slots below the mark.
        /// </summary>
        public void ResetListenerTracking(ISoundHost listener)
        {
            m_zoneProcessor.ResetListener(listener, m_positionSyncTasks);
        }

        public void DefragmentPositionTasks()
        {
            DefragmentPositionTasks(m_positionSyncTasks, out m_validPositionSyncsSize);
        }

        /// <summary>
        /// Moves the valid tasks to the front in order and the invalid ones behind them, and
        /// validSize becomes the valid count. Example with [A, x, B, C] and x invalid: B swaps with
        /// x, giving [A, B, x, C]; C then swaps with x, giving [A, B, C, x] and validSize 3. Ids
        /// travel with their tasks, so an index is not an Id.
        /// </summary>
        public void DefragmentPositionTasks(PositionSyncTask[] argTasks, out int validSize)
        {
            validSize = 0;
            int lookAhead = 0;
            while (lookAhead < argTasks.Length)
            {
                var task = argTasks[lookAhead];
                if (!task.IsValid)
                {
                    if (!task.ShouldBeUpdatedThisFrame)
                        break;

                    lookAhead++;
                    continue;
                }

                if (lookAhead != validSize)
                {
                    var temp = task;
                    argTasks[lookAhead] = argTasks[validSize];
                    argTasks[validSize] = temp;
                }

                validSize++; lookAhead++;
            }
        }

        public void Update()
        {
            if (DisableZoneSync || m_zoneProcessor == null)
                return;

            // Zones are updated before positions, which read UpdatedSoundListenerZones afterwards.
            m_zoneProcessor.Update(m_positionSyncTasks, m_validPositionSyncsSize);

            UpdatePositionTasks();
            UpdateRtpcTasks();

            if (m_listenerSyncProcessor != null)
                m_listenerSyncProcessor.Update();
        }

        void UpdatePositionTasks()
        {
            for (int i = 0; i < m_validPositionSyncsSize; i++)
            {
                var task = m_positionSyncTasks[i];

                // The slot is freed, but the mark is not lowered.
                if (!task.IsValid)
                {
                    task.Reset();
                    continue;
                }

                var soundObject = task.Host.Get().Value;
                var currentPosition = soundObject.Position;

                // The cache counts as initialized only once its position was sent, so a move that the
                // quantization or the budget holds back is still sent on a later frame.
                if (!task.CachedPositioning.IsInitialized ||
                    currentPosition.front != task.CachedPositioning.Front ||
                    currentPosition.position != task.CachedPositioning.Position ||
                    currentPosition.top != task.CachedPositioning.Top)
                {
                    // On every frame where the position differs from the cache or was not yet
                    // sent, the effector is registered again under the task Id.
                    task.CachedPositioning = new PositionSyncTask.PositioningCache(false, currentPosition.position, currentPosition.front, currentPosition.top);
                    task.HasChangedThisFrame = true;
                    m_zoneProcessor.RegisterEffector(task.Id, soundObject, soundObject.MultiEffectorKeyword, false);
                }
                else
                    task.HasChangedThisFrame = false;

                // A listener zone update that changes this host's effector zones forces a send
                // even when the host did not move.
                var updatedListenerZones = m_zoneProcessor.UpdatedSoundListenerZones;
                for (int l = 0; l < updatedListenerZones.Count; l++)
                    if (soundObject.EffectorZones.Proposition_UpdateEffectorZone(updatedListenerZones[l]))
                        task.HasChangedThisFrame = true;

                if (task.Host.Get().Value.IsDiegetic)
                    task.HasChangedThisFrame = true;

                // Worked case: with FrameQuantinization 4 and a move on frame 5, the cache stays
                // not initialized. Frames 6 and 7 still count as changed, and the position is sent
                // on frame 8.
                if ((task.FrameQuantinization <= 1 || SoundEffectsManager.UnityFrameCount % task.FrameQuantinization == 0)
                    && task.HasChangedThisFrame == true)
                {
                    // When the budget refuses, the send is skipped and retried on a later frame.
                    if (!Services.PerformanceManager.CanSendPosition())
                        continue;

                    // If the engine is not running, the remaining position slots are skipped for
                    // this frame.
                    if (!AkSoundEngine.IsInitialized())
                        return;

                    soundObject.AudioObject.SetPosition(currentPosition.position, currentPosition.front, currentPosition.top);
                    task.CachedPositioning = task.CachedPositioning.AsInitialized;
                }
            }
        }

        void UpdateRtpcTasks()
        {
            // This matches the RtpcSyncTask.Reset sentinel, so a getter returning float.MinValue
            // never counts as a change.
            const float unassignedValue = float.MinValue;

            for (int i = 0; i < m_validRTPCSyncTaskSize; i++)
            {
                var task = m_rtpcSyncTasks[i];

                float rtpcValue;
                if (!task.IsValid)
                {
                    task.Reset();
                }
                else if ((task.FrameQuantinization <= 1 || SoundEffectsManager.UnityFrameCount % task.FrameQuantinization == 0)
                    && task.CachedValue != (rtpcValue = task.Getter != null ? task.Getter() : unassignedValue))
                {
                    // CachedValue is left unchanged when the budget refuses, so the same value is
                    // tried again on the next allowed frame.
                    if (!Services.PerformanceManager.CanSendRTPC())
                        continue;

                    if (!AkSoundEngine.IsInitialized())
                        return;

                    bool isGameObjectDefined = task.Host.IsBound;
                    // The value is cached before the call, so it is not resent while it stays the
                    // same.
                    task.CachedValue = rtpcValue;

                    if (!isGameObjectDefined || task.Host.Get().Value.IsNotDestroyed)
                    {
                        // Host-bound slots write to the host's game object and global ones to game
                        // object 0. Each send is recorded in Analytics.
                        var result = AkSoundEngine.SetRTPCValue(task.Target.Name, task.CachedValue, isGameObjectDefined ? task.Host.Name() : 0);
                        Services.WwiseSyncManager.Analytics.RegisterRTPC(task.Target.Name);
                    }    
                }
            }
        }

        /// <summary>
        /// The sum of both high-water marks, so freed slots below them are counted too.
        /// </summary>
        public int ValidTasksCount()
        {
            return m_validRTPCSyncTaskSize + m_validPositionSyncsSize;
        }

        public void CommitPosition(ISoundHost artificialSoundHost)
        {
            // The slot at the current valid size is replaced, and its Id and Effectors set are
            // reused, so the pool and its sets stay the same size. A full buffer is first packed,
            // which frees the slots of released hosts.
            if (m_validPositionSyncsSize >= m_positionSyncTasks.Length)
                DefragmentPositionTasks();
            if (m_validPositionSyncsSize >= m_positionSyncTasks.Length)
            {
                Debug.LogError("[Wwise] Unable to commit the artificial sound host as the sync task buffer is full!");
                return;
            }

            var previousValue = m_positionSyncTasks[m_validPositionSyncsSize];
            // The slot is built through the initializer rather than Bind, so the reused Effectors
            // set keeps its entries. The cache starts not initialized, which makes the next Update
            // send this host.
            m_positionSyncTasks[m_validPositionSyncsSize] = new PositionSyncTask(previousValue.Id)
            {
                FrameQuantinization = 1,
                Host = new SoundHostReference(artificialSoundHost),
                Effectors = previousValue.Effectors,
            };

            m_validPositionSyncsSize++;
        }

        public void Dispose()
        {
            // Only the zone processor is disposed. The pools and the listener processor are not
            // touched.
            m_zoneProcessor.Dispose();
        }
    }
}
