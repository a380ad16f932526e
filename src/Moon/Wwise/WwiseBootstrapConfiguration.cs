/*
 * A base component for bootstrap setup. WwiseHub.Initialize calls Configure with the hub before
 * its subsystems start, and passes the same object to AkInitializer as the settings preprocessor.
 */
namespace Moon.Wwise {
    using UnityEngine;

    public abstract class WwiseBootstrapConfiguration : MonoBehaviour, IWwiseBootstrapConfiguration, IAkInitializationSettingsPreprocessor {
        public abstract void Configure(WwiseHub wwise);
        /// <summary>
        /// Each hook returns its input unchanged, so a subclass overrides only the settings it
        /// needs to change.
        /// </summary>
        public virtual AkInitializationSettings Preprocess(AkInitializationSettings original) => original;
        public virtual AkSpatialAudioInitSettings Preprocess(AkSpatialAudioInitSettings original) => original;
        public virtual AkCommunicationSettings Preprocess(AkCommunicationSettings original) => original;
        public virtual AkCallbackManager.InitializationSettings Preprocess(AkCallbackManager.InitializationSettings original) => original;
    }
}
