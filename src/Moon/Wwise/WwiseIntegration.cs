using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// The start: the component on the bootstrap GameObject that creates, drives and disposes the hub.
    /// </summary>
    public class WwiseIntegration : MonoBehaviour
    {
        public AkWwiseInitializationSettings Settings = new AkWwiseInitializationSettings();

        WwiseHub m_hub;

        public bool IsInitialized { get; set; }

        public WwiseHub Hub => m_hub;

        void Awake()
        {
            m_hub = new WwiseHub(Settings, new ForsakenEditorWwiseBootstrapConfiguration(), this);
            m_hub.SetAsCurrent();
            m_hub.Initialize();
        }

        /// <summary>
        /// Called by the hub once the engine runs: the default dev sound host goes under this object.
        /// </summary>
        public void Initialize()
        {
            WwiseHub.InitiateDefaultDevSoundHost(gameObject);
        }

        void Update()
        {
            m_hub.Update();
        }

        void LateUpdate()
        {
            m_hub.LateUpdate();
        }

        void OnDestroy()
        {
            m_hub.Dispose();
        }
    }
}
