using System.Collections.Generic;

namespace Moon.Wwise;

/// <summary>
/// Base for processors that track listener and emitter zones each frame against the position sync
/// tasks.
/// </summary>
public abstract class ZoneProcessor
{
    /// <summary>
    /// Reads as zero unless a subclass overrides it; the generic base below returns zero for all
    /// four counts.
    /// </summary>
    public virtual int ActiveListenerZones { get; }

    public virtual int MaxListenerZones { get; }

    public virtual int ActiveEmitterZones { get; }

    public virtual int MaxEmitterZones { get; }

    public abstract void RegisterListenerZoneTask(AudioListenerZone zone, int frameQuantization);

    public abstract void RegisterEmitterZoneTask(AudioEmitterZone zone, int frameQuantization);

    public abstract void Initialize(AkWwiseInitializationSettings config);

    /// <summary>
    /// Only the first validPositionTasksSize entries of positionTasks are live; entries past that
    /// count are not to be read.
    /// </summary>
    public abstract void Update(PositionSyncTask[] positionTasks, int validPositionTasksSize);

    public abstract void ResetListener(ISoundHost listener, PositionSyncTask[] positionTasks);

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

/// <summary>
/// Keeps per-zone task data as value-type structs, so each Initialize hook receives a copy and must
/// return the updated value rather than change it in place.
/// </summary>
public abstract class ZoneProcessor<TListenerTaskData, TEmitterTaskData> : ZoneProcessor
    where TListenerTaskData : struct
    where TEmitterTaskData : struct
{
    public override int ActiveListenerZones => 0;

    public override int MaxListenerZones => 0;

    public override int ActiveEmitterZones => 0;

    public override int MaxEmitterZones => 0;

    /// <summary>
    /// Returns the emitter task data to store for this zone; the base returns default, so a
    /// subclass needing state must override it.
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
    /// Called with the task data and zone reference so a subclass can undo per-zone state when a
    /// listener zone task is dropped.
    /// </summary>
    protected virtual void TearDownListenerZoneTask(TListenerTaskData data, AudioListenerZoneReference zone, PositionSyncTask[] positionTasks, int validPositionTasksSize)
    {
    }

    protected virtual void TearDownEmitterZoneTask(TEmitterTaskData data, AudioEmitterZoneReference zone, PositionSyncTask[] positionTasks, int validPositionTasksSize)
    {
    }

    /// <summary>
    /// Subclasses do the per-frame zone work here, given both task arrays and the live span of
    /// positionTasks.
    /// </summary>
    protected abstract void ProcessZoneTasks(ZoneProcessor<TListenerTaskData, TEmitterTaskData>.ListenerZoneTask[] listenerZoneTasks, ZoneProcessor<TListenerTaskData, TEmitterTaskData>.EmitterZoneTask[] emitterZoneTasks, PositionSyncTask[] positionTasks, int validPositionTasksSize);

    public abstract void ResetListenerTracking(ISoundHost listener, ZoneProcessor<TListenerTaskData, TEmitterTaskData>.ListenerZoneTask[] listenerTasks, PositionSyncTask[] positionTasks);

    public override void Update(PositionSyncTask[] positionTasks, int validPositionTasksSize)
    {
    }

    private void ResetFirstUpdateTask()
    {
    }

    private void ClearInvalidTasks()
    {
    }
    
    public override void ResetListener(ISoundHost listener, PositionSyncTask[] positionTasks)
    {
    }

    public override void Initialize(AkWwiseInitializationSettings config)
    {
    }

    public override void RegisterListenerZoneTask(AudioListenerZone zone, int frameQuantization)
    {
    }

    public override void RegisterEmitterZoneTask(AudioEmitterZone zone, int frameQuantization)
    {
    }

    public override void DefragmentStructures()
    {
    }

    public override IReadOnlyList<int> UpdatedSoundListenerZones => null;

    public override void RegisterEffector(int positionTaskId, SoundHostView host, string multiEffectorKeyword, bool force)
    {
    }

    public override void Dispose()
    {
    }

    private void DefragmentEmitterZones()
    {
    }

    private void DefragmentListenerZones()
    {
    }

    private ZoneProcessor<TListenerTaskData, TEmitterTaskData>.ListenerZoneTask[] m_listenerZoneTasks;

    private ZoneProcessor<TListenerTaskData, TEmitterTaskData>.EmitterZoneTask[] m_emitterZoneTasks;

    /// <summary>
    /// Count of live entries at the front of m_listenerZoneTasks; slots past it are not in use.
    /// </summary>
    protected int m_validListenerZoneTasksSize;

    protected int m_validEmitterZoneTasksSize;

    /// <summary>
    /// Tasks queued for reset rather than reset on the spot.
    /// </summary>
    private List<ZoneProcessor<TListenerTaskData, TEmitterTaskData>.ListenerZoneTask> m_listenerTasksToReset;

    private List<ZoneProcessor<TListenerTaskData, TEmitterTaskData>.EmitterZoneTask> m_emitterTasksToReset;

    /// <summary>
    /// One listener zone slot; the Bind call supplies its zone, frame quantization and data, and
    /// the IsBound flag records that it holds them.
    /// </summary>
    public class ListenerZoneTask
    {
        public TListenerTaskData Data { get; private set; }

        /// <summary>
        /// Spelling of this property, its field and the Bind parameter must stay as is; callers use
        /// these names.
        /// </summary>
        public int FrameQuantinization
        {
            get
            {
                return 0;
            }
            private set
            {
            }
        }

        public AudioListenerZoneReference Zone
        {
            get
            {
                return default(AudioListenerZoneReference);
            }
            private set
            {
            }
        }

        /// <summary>
        /// Lets a task run on the next update even when its frame quantization would skip that
        /// frame.
        /// </summary>
        public bool ForceFirstFrame
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool IsValid => false;

        public bool IsBound
        {
            get
            {
                return false;
            }
            private set
            {
            }
        }

        /// <summary>
        /// Decides whether this task is processed on the current frame; the base always returns
        /// false.
        /// </summary>
        public bool ShouldBeUpdatedThisFrame
        {
            get
            {
                bool result = false;
                return result;
            }
        }

        public void Reset()
        {
        }

        public void Bind(AudioListenerZoneReference zone, int frameQuantinization, TListenerTaskData data)
        {
        }

        public readonly int Id;

        private TListenerTaskData m_data;

        private int m_frameQuantinization;

        private AudioListenerZoneReference m_zone;

        private bool m_forceFirstFrame;

        private bool m_isBound;
    }

    /// <summary>
    /// Emitter counterpart of ListenerZoneTask, visible only to this processor and its subclasses.
    /// </summary>
    protected class EmitterZoneTask
    {
        public TEmitterTaskData Data { get; private set; }

        public int FrameQuantinization
        {
            get
            {
                return 0;
            }
            private set
            {
            }
        }

        public AudioEmitterZoneReference Zone
        {
            get
            {
                return default(AudioEmitterZoneReference);
            }
            private set
            {
            }
        }

        public bool IsBound
        {
            get
            {
                return false;
            }
            private set
            {
            }
        }

        public bool ForceFirstFrame
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool IsValid => false;

        /// <summary>
        /// Decides whether this emitter task is processed on the current frame; the base always
        /// returns false.
        /// </summary>
        public bool ShouldBeUpdatedThisFrame
        {
            get
            {
                bool result = false;
                return result;
            }
        }

        public void Reset()
        {
        }

        public void Bind(AudioEmitterZoneReference zone, int frameQuantinization, TEmitterTaskData data)
        {
        }

        public readonly int Id;

        private TEmitterTaskData m_data;

        private int m_frameQuantinization;

        private AudioEmitterZoneReference m_zone;

        private bool m_isBound;

        private bool m_forceFirstFrame;
    }
}
