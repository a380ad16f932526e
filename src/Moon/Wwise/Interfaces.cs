/*
 * Contracts the integration calls through: a bootstrap configuration given the hub, a listener
 * sync processor, re-registration, and per-frame handlers whose UpdateType picks the pass they run
 * in.
 */
namespace Moon.Wwise
{
    public interface IWwiseBootstrapConfiguration
    {
        void Configure(WwiseHub wwise);
    }

    public interface IListenerSyncProcessor
    {
        void Initialize(AkWwiseInitializationSettings config);
        void ReregisterAudioListeners();
        void RegisterListenerSync(ISoundHost listener, int frameQuantization = 1);
        void Update();
    }

    public interface ICanReregister
    {
        void Reregister();
    }

    public enum UpdateType
    {
        Update,
        LateUpdate,
    }

    public interface IUpdateHandlerBase
    {
        /// <summary>
        /// WwiseGameObjectSystem calls OnUpdate with Time.deltaTime only during the pass that
        /// matches this value.
        /// </summary>
        UpdateType UpdateType { get; }
    }

    public interface IUpdateHandler : IUpdateHandlerBase
    {
        void OnUpdate(float delta);
    }
}
