/*
 * Coordinates one Wwise session. The hub owns the sync, event, game-object and sound-bank
 * subsystems plus the engine wrapper, starts them in a fixed order, pumps them each frame and
 * shuts them down. Per-frame work runs only while this instance is Wwise.Current, so callers must
 * make it current with SetAsCurrent or by assigning Wwise.Current. Dispose ends the sound engine
 * through AkSoundEngine.Term.
 */
namespace Moon.Wwise {
    using Moon.Common.Log;
    using Newtonsoft.Json;
    using UnityEngine;

    public sealed class WwiseHub
    {
        readonly AkWwiseInitializationSettings akConfig;
        readonly IWwiseBootstrapConfiguration bootstrapConfig;
        readonly bool isEditor;
        bool problemDetected;
        bool waitedForSnapshotFrame;
        bool snapshotStarted;
        bool snapshotConcluded;
        bool isRuntime;

        ISoundHost defaultDevSoundHost;
        ISoundHost defaultSoundListener;

        readonly WwiseSyncProcessor syncs;
        readonly WwiseEventSystem events;
        readonly WwiseGameObjectSystem objects;
        readonly WwiseSoundBankSystem soundBanks;
        readonly WwiseIntegration engine;

        bool initialized;
        string Label => $"Wwise (set:{GetType().Name})";

        /// <summary>
        /// Only stores its inputs and creates empty subsystems. Nothing reaches the sound engine
        /// until Initialize runs.
        /// </summary>
        public WwiseHub(AkWwiseInitializationSettings akConfig, IWwiseBootstrapConfiguration bootstrapConfig, WwiseIntegration engine, bool isEditor = false) {
            this.akConfig = akConfig;
            this.bootstrapConfig = bootstrapConfig;
            this.engine = engine;
            this.isEditor = isEditor;
            syncs = new WwiseSyncProcessor();
            events = new WwiseEventSystem();
            objects = new WwiseGameObjectSystem();
            soundBanks = new WwiseSoundBankSystem();
        }

        /// <summary>
        /// Configure runs first so the bootstrap can touch the hub before the subsystems read
        /// akConfig. The subsystems are initialized before the engine loads its configuration, and
        /// Engine is marked initialized only after that load.
        /// </summary>
        public void Initialize() {
            this.Log();

            FlagIsEngineLoaded();
            bootstrapConfig.Configure(this);

            Events.Initialize(akConfig);
            Objects.Initialize();
            SoundBanks.Initialize(akConfig);
            Syncs.Initialize(akConfig);
            // The speaker panning rule is assigned both before and after the configuration load,
            // so the value is in place during the load and is what remains afterward.
            akConfig.DefaultPanningRule = AkPanningRule.AkPanningRule_Speakers;
            AkInitializer.LoadConfigurationFileAndInit(akConfig, bootstrapConfig as IAkInitializationSettingsPreprocessor);
            akConfig.DefaultPanningRule = AkPanningRule.AkPanningRule_Speakers;
            Engine.Initialize();
            Engine.IsInitialized = true;
            this.LogWarning($"Settings; {JsonConvert.SerializeObject(akConfig, Formatting.Indented)}");

            DebugDrawingSystem.Instance.InitializeIfEmpty();
            // Each fired event is drawn only while Wwise.DebugDraw is set. The check runs at fire
            // time, so the switch can be toggled while running.
            DebugDrawingSystem.Instance.AddConnection(Events.Fired, item => {
                if (Wwise.DebugDraw) {
                    var theColor = AkSoundEngine.GetMarkerColor(item.EventId, item.Position);
                    this.LogWarning("Drawing color");
                    // Multiplying by (1,1,1,0.2) keeps the RGB values and scales alpha, so a
                    // marker color with alpha 1 is drawn at alpha 0.2.
                    KineticDrawingSystem.Instance.PushFlash3DMarker(item.Position, theColor * new Color(1, 1, 1, 0.2f));
                }
            });
        }

        /// <summary>
        /// isRuntime is just the inverse of isEditor. It is set only here, during Initialize.
        /// </summary>
        void FlagIsEngineLoaded() {
            isRuntime = !isEditor;
        }

        public AkWwiseInitializationSettings AkConfig => akConfig;
        public IWwiseBootstrapConfiguration BootstrapConfig => bootstrapConfig;

        public bool IsEditor { get => isEditor; }

        public bool ProblemDetected { get => problemDetected; set => problemDetected = value; }
        public bool WaitedForSnapshotFrame { get => waitedForSnapshotFrame; set => waitedForSnapshotFrame = value; }
        public bool SnapshotStarted { get => snapshotStarted; set => snapshotStarted = value; }
        public bool SnapshotConcluded { get => snapshotConcluded; set => snapshotConcluded = value; }
        public bool IsRuntime => isRuntime;

        /// <summary>
        /// Divides the engine's buffer tick by 1000. For example, a tick of 2500 gives 2.5.
        /// </summary>
        public float BufferLength => AkSoundEngine.GetBufferTick() / 1000f;
        public float BufferTime => AkSoundEngine.GetSamplesPerFrame();

        public ISoundHost DefaultDevSoundHost { get => defaultDevSoundHost; set => defaultDevSoundHost = value; }
        public ISoundHost DefaultSoundListener { get => defaultSoundListener; set => defaultSoundListener = value; }
        public WwiseSyncProcessor Syncs => syncs;
        public WwiseEventSystem Events => events;
        public WwiseGameObjectSystem Objects => objects;
        public WwiseSoundBankSystem SoundBanks => soundBanks;
        public WwiseIntegration Engine => engine;

        public bool IsInitialized { get => initialized; private set => initialized = value; }

        /// <summary>
        /// Builds a child object carrying both SoundListener and AkAudioListener. Wwise.Current
        /// must already be set, because the new listener is stored on that hub and not on a
        /// passed-in instance.
        /// </summary>
        public static void InitiateDefaultDevSoundHost(GameObject wWiseBootstrap) {
            var listener = new GameObject($"{wWiseBootstrap.name}_DefaultSoundHost");
            listener.transform.SetParent(wWiseBootstrap.transform);
            var scriptListener = listener.AddComponent<SoundListener>();
            listener.AddComponent<AkAudioListener>();
            Wwise.Current.DefaultDevSoundHost = scriptListener;
        }

        /// <summary>
        /// Logs and reassigns only when this hub is not already current, so repeated calls are
        /// quiet.
        /// </summary>
        public void SetAsCurrent() {
            if (Wwise.Current != this) {
                this.Log();
                Wwise.Current = this;
            }
        }

        /// <summary>
        /// Becomes current first so logging and global state point at the hub being torn down.
        /// Flags are cleared and subsystems disposed before AkSoundEngine.Term, so no subsystem
        /// runs against a terminated engine.
        /// </summary>
        public void Dispose() {
            SetAsCurrent();
            this.LogCaller();
            IsInitialized = false;
            Engine.IsInitialized = false;
            Syncs.Dispose();
            Objects.Dispose();
            Events.Dispose();
            SoundBanks.Dispose();
            DebugDrawingSystem.Instance.Clear();
            AkSoundEngine.Term();
            DefaultDevSoundHost = DefaultSoundListener = null;
        }

        public void Update() {
            // IsInitialized is recomputed every frame from whether this hub is current, and
            // nothing else sets it true. A hub that is not current skips all subsystem updates and
            // audio rendering.
            IsInitialized = Wwise.Current == this;
            if (IsInitialized) {
                Syncs.Update();
                Objects.Update();
                Events.Update();
                SoundBanks.Update();
                // Renders audio once per frame, after every subsystem has posted its updates.
                AkSoundEngine.RenderAudio();
            }
        }

        public void LateUpdate() {
            IsInitialized = Wwise.Current == this;
            if (IsInitialized)
                Objects.LateUpdate();
        }
    }
}
