namespace Moon.Wwise
{
    /// <summary>
    /// Editor-side hook into sound engine start-up. Each Preprocess overload receives one settings
    /// block and returns the one to use.
    /// </summary>
    public class ForsakenEditorWwiseBootstrapConfiguration : IWwiseBootstrapConfiguration, IAkInitializationSettingsPreprocessor
    {
        public AkInitializationSettings Preprocess(AkInitializationSettings original)
        {
            return default;
        }

        public AkSpatialAudioInitSettings Preprocess(AkSpatialAudioInitSettings original)
        {
            return default;
        }

        public AkCommunicationSettings Preprocess(AkCommunicationSettings original)
        {
            return default;
        }

        public AkCallbackManager.InitializationSettings Preprocess(AkCallbackManager.InitializationSettings original)
        {
            return default;
        }

        public void Configure(WwiseHub wwise)
        {
        }
    }
}
