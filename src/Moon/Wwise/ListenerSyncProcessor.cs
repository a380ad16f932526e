/*
 * Keeps a fixed pool of listener slots and mirrors each bound sound host into the Wwise sound
 * engine as a default listener. RegisterListenerSync claims the first slot whose host is unbound
 * or destroyed. Update runs each frame: it sends each slot not yet sent and withdraws slots whose
 * host has gone. Speaker listeners are not added one by one. Their names go into a shared array
 * indexed by channel mapping, and the array is sent whole at the end of Update. Initialize must
 * run with a non-null configuration before the pool exists.
 */
using Moon.Wwise;
using UnityEngine;

#pragma warning disable 1591
namespace Moon.Wwise
{
    public class ListenerSyncProcessor
        : IListenerSyncProcessor
    {
        /// <summary>
        /// One pool slot: the bound host, its update interval in frames, and whether the engine
        /// already holds it as a listener.
        /// </summary>
        public class ListenerSyncTask
        {
            /// <summary>
            /// Initialize sets this from the slot index plus one, so ids start at 1.
            /// </summary>
            public readonly int Id;

            public int FrameQuantinization { get; private set; }
            public SoundHostReference Listener { get; private set; }
            public bool IsInitialized { get; set; }

            public ListenerSyncTask(int id)
            {
                Id = id;
            }

            /// <summary>
            /// RegisterListenerSync reuses exactly the slots for which this is false.
            /// </summary>
            public bool IsValid => Listener.IsBound && Listener.Get().Value.IsNotDestroyed;

            /// <summary>
            /// The same quantization rule as the other sync tasks: every Nth frame, every frame for 1
            /// or less.
            /// </summary>
            public bool ShouldBeUpdatedThisFrame => FrameQuantinization <= 1 || SoundEffectsManager.UnityFrameCount % FrameQuantinization == 0;

            /// <summary>
            /// Only IsInitialized is cleared and Listener stays bound, so a slot whose host is gone
            /// stays invalid until Bind. Because the flag is cleared, Update withdraws that
            /// listener from the engine once and not on every frame.
            /// </summary>
            public void Reset()
            {
                IsInitialized = false;
            }

            /// <summary>
            /// Clearing IsInitialized makes the next qualifying Update send the new host, even if
            /// the slot was sent before.
            /// </summary>
            public void Bind(SoundHostReference listener, int frameQuantinization)
            {
                Listener = listener;
                FrameQuantinization = frameQuantinization;
                IsInitialized = false;
            }
        }

        /// <summary>
        /// Initialize creates this fixed-size pool. It stays null when Initialize got no
        /// configuration, and RegisterListenerSync and Update then do nothing.
        /// </summary>
        ListenerSyncTask[] m_listenerSyncTasks;
        /// <summary>
        /// Listener names per output configuration, indexed by a speaker channel mapping and sent
        /// whole to SetDefaultListeners.
        /// </summary>
        ulong[] m_defaultListeners;
        bool m_defaultListenersRequireUpdate;

        public void Initialize(AkWwiseInitializationSettings config)
        {
            if (config == null)
                return;

            m_listenerSyncTasks = new ListenerSyncTask[WwiseMoonSettings.MaxListenerSyncTasks];
            for (int i = 0; i < m_listenerSyncTasks.Length; i++)
                m_listenerSyncTasks[i] = new ListenerSyncTask(i + 1);

            // The length is the configured number of default output configurations, so every
            // channel mapping used in Update must be below it.
            m_defaultListeners = new ulong[config.numDefaultOutputConfigurations];
        }

        public void ReregisterAudioListeners()
        {
            if (AkSoundEngine.IsInitialized() == false)
                return;

            // With every flag cleared, the next Update sends each live listener again.
            for (int i = 0; i < m_listenerSyncTasks.Length; i++)
                m_listenerSyncTasks[i].Reset();
        }

        public void RegisterListenerSync(ISoundHost listener, int frameQuantization = 1)
        {
            if (m_listenerSyncTasks == null)
                return;

            for (int i = 0; i < m_listenerSyncTasks.Length; i++)
                if (m_listenerSyncTasks[i].IsValid == false)
                {
                    m_listenerSyncTasks[i].Bind(new SoundHostReference(listener), frameQuantization);
                    return;
                }

            Debug.LogError("[Wwise] Maximum number of Listener syncs reached");
        }

        public void Update()
        {
            if (m_listenerSyncTasks == null || AkSoundEngine.IsInitialized() == false)
                return;

            for (int i = 0; i < m_listenerSyncTasks.Length; i++)
            {
                var task = m_listenerSyncTasks[i];
                // With FrameQuantinization 3, the slot is handled on frames 0, 3, 6 and so on,
                // including its removal when its host is gone.
                if (task.ShouldBeUpdatedThisFrame == false)
                    continue;

                if (task.IsValid == false)
                {
                    // Only a slot that was sent is withdrawn, and not while IsIL2CPPInStop is set.
                    if (task.IsInitialized && !SoundEffectsManager.IsIL2CPPInStop)
                        AkSoundEngine.RemoveDefaultListener(task.Listener.Name());

                    task.Reset();
                    continue;
                }

                // An initialized listener is already in the engine; ReregisterAudioListeners
                // clears IsInitialized to send it again.
                if (task.IsInitialized)
                    continue;

                var soundHost = task.Listener.Get();
                if (soundHost.Value.IsSpeakerListener)
                {
                    // The audio object's listeners are cleared first. A speaker type with no
                    // mapping leaves the object with no listeners, and the slot is still marked as
                    // sent.
                    soundHost.Value.AudioObject.ResetListeners();
                    var mapping = AudioManager.SpeakerListenerToChannelMapping[(int)soundHost.Value.SpeakerType];
                    if (mapping.HasValue)
                    {
                        soundHost.Value.AudioObject.SetListeners(mapping.Value);
                        m_defaultListeners[mapping.Value] = task.Listener.Name();
                        m_defaultListenersRequireUpdate = true;
                    }
                }
                else AkSoundEngine.AddDefaultListener(task.Listener.Name());

                task.IsInitialized = true;
            }

            // This runs after the loop, so several speaker listeners bound in one frame cause a
            // single SetDefaultListeners call.
            CommitDefaultSetIfNeeded();
        }

        void CommitDefaultSetIfNeeded()
        {
            if (!m_defaultListenersRequireUpdate)
                return;

            AkSoundEngine.SetDefaultListeners(m_defaultListeners, (uint)m_defaultListeners.Length);
            m_defaultListenersRequireUpdate = false;
        }
    }
}
