/*
 * Runs a fixed pool of listener zone tasks and a fixed pool of emitter zone tasks, each task
 * binding one zone with a frame quantization and per-task data built by a subclass. Initialize
 * allocates both pools and has to run before any registration or Update. Each Update stores the
 * position task array, tears down tasks whose zone stopped being valid, records the listener zones
 * due this frame, hands both pools to the subclass's ProcessZoneTasks, and then clears the
 * first-frame flags. Freed slots are reused by later registrations, and DefragmentStructures packs
 * bound tasks to the front so the loops bounded by the valid sizes scan fewer slots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Moon.Wwise;

/// <summary>
/// Surface seen by callers; the generic subclass below supplies the task pools and the Update
/// pipeline.
/// </summary>
public abstract class ZoneProcessor
{
    /// <summary>
    /// Reads as zero unless a subclass overrides it; the generic base below returns its pools'
    /// counts.
    /// </summary>
    public virtual int ActiveListenerZones { get; }

    public virtual int MaxListenerZones { get; }

    public virtual int ActiveEmitterZones { get; }

    public virtual int MaxEmitterZones { get; }

    /// <summary>
    /// frameQuantization picks the frames a task runs on: with 4 it runs when the frame count is 0,
    /// 4, 8 and so on, while 0 or 1 means every frame.
    /// </summary>
    public abstract void RegisterListenerZoneTask(AudioListenerZone zone, int frameQuantization);

    public abstract void RegisterEmitterZoneTask(AudioEmitterZone zone, int frameQuantization);

    public abstract void Initialize(AkWwiseInitializationSettings config);

    public abstract void Update(PositionSyncTask[] positionTasks, int validPositionTasksSize);

    public abstract void ResetListener(ISoundHost listener, PositionSyncTask[] positionTasks);

    /// <summary>
    /// Packs bound tasks to the front of each pool and shrinks the valid sizes to match.
    /// </summary>
    public abstract void DefragmentStructures();

    /// <summary>
    /// Instance ids of the listener zones that were updated in the last Update.
    /// </summary>
    public abstract IReadOnlyList<int> UpdatedSoundListenerZones { get; }

    /// <summary>
    /// Records which listener zones the host of a moved position task is an effector of.
    /// </summary>
    public abstract void RegisterEffector(int positionTaskId, SoundHostView host, string multiEffectorKeyword, bool force);

    public abstract void Dispose();
}

public abstract class ZoneProcessor<TListenerTaskData, TEmitterTaskData> : ZoneProcessor
    where TListenerTaskData : struct
    where TEmitterTaskData : struct
{
    public override int ActiveListenerZones => m_validListenerZoneTasksSize;

    public override int MaxListenerZones => m_listenerZoneTasks.Length;

    public override int ActiveEmitterZones => m_validEmitterZoneTasksSize;

    public override int MaxEmitterZones => m_emitterZoneTasks.Length;

    /// <summary>
    /// RegisterEmitterZoneTask calls this with default as the first argument, and the result
    /// becomes the task's Data; the base returns default, so a subclass without an override gets
    /// empty data.
    /// </summary>
    protected virtual TEmitterTaskData InitializeEmitterZoneTask(TEmitterTaskData zone, AudioEmitterZone audioEmitterZone)
    {
        return default(TEmitterTaskData);
    }

    protected virtual TListenerTaskData InitializeListenerZoneTask(TListenerTaskData data, AudioListenerZone audioListenerZone)
    {
        return default(TListenerTaskData);
    }

    /// <summary>
    /// Teardown hooks run from ResetQueuedTasks just before the task is reset, so Data and Zone
    /// still hold the old binding; the base versions do nothing.
    /// </summary>
    protected virtual void TearDownListenerZoneTask(TListenerTaskData data, AudioListenerZoneReference zone, PositionSyncTask[] positionTasks, int validPositionTasksSize)
    {
    }

    protected virtual void TearDownEmitterZoneTask(TEmitterTaskData data, AudioEmitterZoneReference zone, PositionSyncTask[] positionTasks, int validPositionTasksSize)
    {
    }

    /// <summary>
    /// Receives the whole pools, including unbound slots and slots past the valid sizes, so an
    /// override that touches only live tasks has to bound its loops by m_validListenerZoneTasksSize
    /// and m_validEmitterZoneTasksSize and check IsValid.
    /// </summary>
    protected abstract void ProcessZoneTasks(ListenerZoneTask[] listenerZoneTasks, EmitterZoneTask[] emitterZoneTasks, PositionSyncTask[] positionTasks, int validPositionTasksSize);

    public abstract void ResetListenerTracking(ISoundHost listener, ListenerZoneTask[] listenerTasks, PositionSyncTask[] positionTasks);

    /// <summary>
    /// Tasks whose zone went away are torn down first; the listener zones due this frame are
    /// recorded in UpdatedSoundListenerZones before the subclass processes the tasks.
    /// </summary>
    public override void Update(PositionSyncTask[] positionTasks, int validPositionTasksSize)
    {
        // Stored before teardown because ResetQueuedTasks passes these to the teardown hooks, and
        // RegisterEffector searches the same array later.
        m_positionTasks = positionTasks;
        m_validPositionTasksSize = validPositionTasksSize;
        // Runs before the updated zones are recorded, so a zone that went away is torn down and
        // unbound here, never listed, and no longer bound when ProcessZoneTasks sees it.
        ClearInvalidTasks();

        // The same list is refilled every frame, so a caller holding UpdatedSoundListenerZones
        // sees its contents change on the next Update.
        m_updatedSoundListenerZones.Clear();
        for (int i = 0; i < m_validListenerZoneTasksSize; i++)
            if (m_listenerZoneTasks[i].IsValid && m_listenerZoneTasks[i].ShouldBeUpdatedThisFrame)
                m_updatedSoundListenerZones.Add(m_listenerZoneTasks[i].Zone.ZoneInstanceId);

        ProcessZoneTasks(m_listenerZoneTasks, m_emitterZoneTasks, positionTasks, validPositionTasksSize);
        // Cleared only after processing so the subclass still sees ForceFirstFrame on a task's
        // first run; every slot below the valid sizes is cleared, whether it was processed or not.
        ResetFirstUpdateTask();
    }

    private void ResetFirstUpdateTask()
    {
        for (int i = 0; i < m_validListenerZoneTasksSize; i++)
            m_listenerZoneTasks[i].ForceFirstFrame = false;
        for (int i = 0; i < m_validEmitterZoneTasksSize; i++)
            m_emitterZoneTasks[i].ForceFirstFrame = false;
    }

    private void ClearInvalidTasks()
    {
        // Bound but not valid means the zone reference went away; the task is only queued here and
        // torn down after both pools are scanned.
        for (int i = 0; i < m_validListenerZoneTasksSize; i++)
            if (m_listenerZoneTasks[i].IsBound && !m_listenerZoneTasks[i].IsValid)
                m_listenerTasksToReset.Add(m_listenerZoneTasks[i]);
        for (int i = 0; i < m_validEmitterZoneTasksSize; i++)
            if (m_emitterZoneTasks[i].IsBound && !m_emitterZoneTasks[i].IsValid)
                m_emitterTasksToReset.Add(m_emitterZoneTasks[i]);
        ResetQueuedTasks();
    }

    private void ResetQueuedTasks()
    {
        foreach (var task in m_listenerTasksToReset)
        {
            // Teardown comes before Reset because Reset sets Data and Zone back to default.
            TearDownListenerZoneTask(task.Data, task.Zone, m_positionTasks, m_validPositionTasksSize);
            // The task is a reference type, so resetting the queued object also frees its slot in
            // the pool.
            task.Reset();
        }
        foreach (var task in m_emitterTasksToReset)
        {
            TearDownEmitterZoneTask(task.Data, task.Zone, m_positionTasks, m_validPositionTasksSize);
            task.Reset();
        }
        m_listenerTasksToReset.Clear();
        m_emitterTasksToReset.Clear();
    }
    
    public override void ResetListener(ISoundHost listener, PositionSyncTask[] positionTasks)
    {
        // The subclass gets the whole listener pool, unbound slots included.
        ResetListenerTracking(listener, m_listenerZoneTasks, positionTasks);
    }

    public override void Initialize(AkWwiseInitializationSettings config)
    {
        // Pool sizes are fixed here, and registrations beyond them fail with a logged error; the
        // Max counts read these lengths, so they need Initialize first.
        m_listenerZoneTasks = new ListenerZoneTask[WwiseMoonSettings.MaxListenerZoneTasks];
        // Ids start at 1, so slot i holds the task with Id i + 1 until a defragment moves tasks.
        for (int i = 0; i < m_listenerZoneTasks.Length; i++)
            m_listenerZoneTasks[i] = new ListenerZoneTask(i + 1);

        m_emitterZoneTasks = new EmitterZoneTask[WwiseMoonSettings.MaxEmitterZoneTasks];
        for (int i = 0; i < m_emitterZoneTasks.Length; i++)
            m_emitterZoneTasks[i] = new EmitterZoneTask(i + 1);

        m_listenerTasksToReset = new List<ListenerZoneTask>();
        m_emitterTasksToReset = new List<EmitterZoneTask>();
    }

    /// <summary>
    /// Takes the first unbound slot: a task whose zone went away stays bound until it is torn down.
    /// </summary>
    public override void RegisterListenerZoneTask(AudioListenerZone zone, int frameQuantization)
    {
        // The search covers the whole pool, not just the valid range, so the first free slot is
        // found wherever it lies.
        for (int i = 0; i < m_listenerZoneTasks.Length; i++)
            if (!m_listenerZoneTasks[i].IsBound)
            {
                m_listenerZoneTasks[i].Bind(new AudioListenerZoneReference(zone), frameQuantization, InitializeListenerZoneTask(default, zone));
                // The valid size is a high-water mark: reusing slot 2 while the size is 5 leaves
                // it at 5, while taking slot 5 raises it to 6.
                if (i >= m_validListenerZoneTasksSize)
                    m_validListenerZoneTasksSize = i + 1;
                return;
            }

        // The zone simply stays unregistered; nothing is thrown.
        Debug.LogError("[Wwise] Listener Zone Tasks buffer is full; unable to allocate!");
    }

    public override void RegisterEmitterZoneTask(AudioEmitterZone zone, int frameQuantization)
    {
        for (int i = 0; i < m_emitterZoneTasks.Length; i++)
            if (!m_emitterZoneTasks[i].IsBound)
            {
                m_emitterZoneTasks[i].Bind(new AudioEmitterZoneReference(zone), frameQuantization, InitializeEmitterZoneTask(default, zone));
                if (i >= m_validEmitterZoneTasksSize)
                    m_validEmitterZoneTasksSize = i + 1;
                return;
            }

        Debug.LogError("[Wwise] Emitter Zone Tasks buffer is full; unable to allocate!");
    }

    public override void DefragmentStructures()
    {
        DefragmentListenerZones();
        DefragmentEmitterZones();
    }

    public override IReadOnlyList<int> UpdatedSoundListenerZones => m_updatedSoundListenerZones;

    /// <summary>
    /// The host is an effector of every live listener zone that holds its position; the previous
    /// record of the task and of the host is replaced.
    /// </summary>
    public override void RegisterEffector(int positionTaskId, SoundHostView host, string multiEffectorKeyword, bool force)
    {
        // Searches the array stored by the last Update, so an Update must have run first; the
        // whole array is searched, not only its valid size.
        var task = System.Array.Find(m_positionTasks, t => t.Id == positionTaskId);
        var zones = host.EffectorZones.Zones;
        // Both records are cleared first, so a host outside every zone ends with two empty lists.
        task.Effectors.Clear();
        zones.Clear();
        for (int i = 0; i < m_validListenerZoneTasksSize; i++)
        {
            var zone = m_listenerZoneTasks[i].Zone;
            // Only the host's current position is tested against each zone's bounds, and the task
            // and the host receive the same zone ids in the same order.
            if (m_listenerZoneTasks[i].IsValid && zone.Zone.Bounds().Contains(host.Position.position))
            {
                task.Effectors.Add(zone.ZoneInstanceId);
                zones.Add(zone.ZoneInstanceId);
            }
        }
    }

    /// <summary>
    /// Every bound task is torn down, as if its zone had gone away.
    /// </summary>
    public override void Dispose()
    {
        // The whole pool is searched, not only the valid range, so every bound task is torn down.
        m_listenerTasksToReset.AddRange(System.Array.FindAll(m_listenerZoneTasks, t => t.IsBound));
        m_emitterTasksToReset.AddRange(System.Array.FindAll(m_emitterZoneTasks, t => t.IsBound));
        ResetQueuedTasks();
        // With both sizes at zero, later Updates scan no slots until a new registration raises
        // them.
        m_validListenerZoneTasksSize = m_validEmitterZoneTasksSize = 0;
    }

    /// <summary>
    /// Bound tasks are moved to the front in order, as DefragmentPositionTasks does.
    /// </summary>
    private void DefragmentEmitterZones()
    {
        // Trace with slots [A bound, B free, C bound]: A swaps with itself and the size becomes 1,
        // B is skipped, then C swaps with slot 1, giving [A, C, B] and a size of 2; bound tasks
        // keep their order and each keeps its Id.
        m_validEmitterZoneTasksSize = 0;
        for (int i = 0; i < m_emitterZoneTasks.Length; i++)
            if (m_emitterZoneTasks[i].IsBound)
            {
                var task = m_emitterZoneTasks[i];
                m_emitterZoneTasks[i] = m_emitterZoneTasks[m_validEmitterZoneTasksSize];
                m_emitterZoneTasks[m_validEmitterZoneTasksSize++] = task;
            }
    }

    private void DefragmentListenerZones()
    {
        // Same swap pass as DefragmentEmitterZones, over the listener pool.
        m_validListenerZoneTasksSize = 0;
        for (int i = 0; i < m_listenerZoneTasks.Length; i++)
            if (m_listenerZoneTasks[i].IsBound)
            {
                var task = m_listenerZoneTasks[i];
                m_listenerZoneTasks[i] = m_listenerZoneTasks[m_validListenerZoneTasksSize];
                m_listenerZoneTasks[m_validListenerZoneTasksSize++] = task;
            }
    }

    /// <summary>
    /// The array from the last Update; null until the first Update runs.
    /// </summary>
    private PositionSyncTask[] m_positionTasks;

    private int m_validPositionTasksSize;

    private readonly List<int> m_updatedSoundListenerZones = new List<int>();

    private ListenerZoneTask[] m_listenerZoneTasks;

    private EmitterZoneTask[] m_emitterZoneTasks;

    /// <summary>
    /// One past the highest slot bound since the last defragment or dispose; loops over live tasks
    /// stop here, and it is protected so subclasses can bound their own loops the same way.
    /// </summary>
    protected int m_validListenerZoneTasksSize;

    protected int m_validEmitterZoneTasksSize;

    private List<ListenerZoneTask> m_listenerTasksToReset;

    private List<EmitterZoneTask> m_emitterTasksToReset;

    /// <summary>
    /// A reference type, so copies taken from the pool or put in the reset queues are the same
    /// object that sits in the slot.
    /// </summary>
    public class ListenerZoneTask
    {
        public TListenerTaskData Data { get; private set; }

        public int FrameQuantinization
        {
            get
            {
                return m_frameQuantinization;
            }
            private set
            {
                m_frameQuantinization = value;
            }
        }

        public AudioListenerZoneReference Zone
        {
            get
            {
                return m_zone;
            }
            private set
            {
                m_zone = value;
            }
        }

        public bool ForceFirstFrame
        {
            get
            {
                return m_forceFirstFrame;
            }
            set
            {
                m_forceFirstFrame = value;
            }
        }

        /// <summary>
        /// A task is processed only while it is bound and its zone reference reports valid.
        /// </summary>
        public bool IsValid => m_isBound && m_zone.IsValid;

        public bool IsBound
        {
            get
            {
                return m_isBound;
            }
            private set
            {
                m_isBound = value;
            }
        }

        /// <summary>
        /// Decides whether this task is processed on the current frame: the frame quantization rule
        /// of the sync tasks, or a forced first frame.
        /// </summary>
        public bool ShouldBeUpdatedThisFrame
        {
            get
            {
                // The modulo comes last, so a quantization of 0 never reaches it; with 3, frames
                // 3, 6 and 9 run and frame 7 does not.
                return m_forceFirstFrame || m_frameQuantinization <= 1 || SoundEffectsManager.UnityFrameCount % m_frameQuantinization == 0;
            }
        }

        /// <summary>
        /// Id is fixed at construction and travels with the object when a defragment moves it.
        /// </summary>
        public ListenerZoneTask(int id)
        {
            Id = id;
        }

        public void Reset()
        {
            Data = default;
            Zone = default;
            IsBound = false;
            ForceFirstFrame = false;
        }

        /// <summary>
        /// A new binding runs on the next update whatever its frame quantization.
        /// </summary>
        public void Bind(AudioListenerZoneReference zone, int frameQuantinization, TListenerTaskData data)
        {
            Zone = zone;
            FrameQuantinization = frameQuantinization;
            Data = data;
            IsBound = true;
            ForceFirstFrame = true;
        }

        public readonly int Id;

        private TListenerTaskData m_data;

        private int m_frameQuantinization;

        private AudioListenerZoneReference m_zone;

        private bool m_forceFirstFrame;

        private bool m_isBound;
    }

    /// <summary>
    /// Same shape as ListenerZoneTask, but protected, so only subclasses see emitter tasks.
    /// </summary>
    protected class EmitterZoneTask
    {
        public TEmitterTaskData Data { get; private set; }

        public int FrameQuantinization
        {
            get
            {
                return m_frameQuantinization;
            }
            private set
            {
                m_frameQuantinization = value;
            }
        }

        public AudioEmitterZoneReference Zone
        {
            get
            {
                return m_zone;
            }
            private set
            {
                m_zone = value;
            }
        }

        public bool IsBound
        {
            get
            {
                return m_isBound;
            }
            private set
            {
                m_isBound = value;
            }
        }

        public bool ForceFirstFrame
        {
            get
            {
                return m_forceFirstFrame;
            }
            set
            {
                m_forceFirstFrame = value;
            }
        }

        public bool IsValid => m_isBound && m_zone.IsValid;

        /// <summary>
        /// Decides whether this emitter task is processed on the current frame, as for listener
        /// zone tasks.
        /// </summary>
        public bool ShouldBeUpdatedThisFrame
        {
            get
            {
                return m_forceFirstFrame || m_frameQuantinization <= 1 || SoundEffectsManager.UnityFrameCount % m_frameQuantinization == 0;
            }
        }

        public EmitterZoneTask(int id)
        {
            Id = id;
        }

        public void Reset()
        {
            Data = default;
            Zone = default;
            IsBound = false;
            ForceFirstFrame = false;
        }

        /// <summary>
        /// A new binding runs on the next update whatever its frame quantization.
        /// </summary>
        public void Bind(AudioEmitterZoneReference zone, int frameQuantinization, TEmitterTaskData data)
        {
            Zone = zone;
            FrameQuantinization = frameQuantinization;
            Data = data;
            IsBound = true;
            ForceFirstFrame = true;
        }

        public readonly int Id;

        private TEmitterTaskData m_data;

        private int m_frameQuantinization;

        private AudioEmitterZoneReference m_zone;

        private bool m_isBound;

        private bool m_forceFirstFrame;
    }
}
