/*
 * Bootstrap configuration that passes every Wwise initialization settings object through unchanged
 * and, when the hub is configured, installs ExampleZoneProcessor for zone syncs and
 * ListenerSyncProcessor for listener syncs.
 */
namespace Moon.Wwise
{
    public class ForsakenEditorWwiseBootstrapConfiguration : IWwiseBootstrapConfiguration, IAkInitializationSettingsPreprocessor
    {
        /// <summary>
        /// Each Preprocess overload returns its input as given, so default settings reach
        /// initialization untouched.
        /// </summary>
        public AkInitializationSettings Preprocess(AkInitializationSettings original)
        {
            return original;
        }

        public AkSpatialAudioInitSettings Preprocess(AkSpatialAudioInitSettings original)
        {
            return original;
        }

        public AkCommunicationSettings Preprocess(AkCommunicationSettings original)
        {
            return original;
        }

        public AkCallbackManager.InitializationSettings Preprocess(AkCallbackManager.InitializationSettings original)
        {
            return original;
        }

        public void Configure(WwiseHub wwise)
        {
            wwise.Syncs.UseZoneSyncProcessor(new ExampleZoneProcessor());
            wwise.Syncs.UseListenerProcessor(new ListenerSyncProcessor());
        }
    }
}
