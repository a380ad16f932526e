namespace Moon.Wwise
{
    public static class AudioManager
    {
        /// <summary>
        /// The output channel of each SpeakerType, indexed by the enum's value; null when it has none.
        /// </summary>
        public static readonly int?[] SpeakerListenerToChannelMapping = { null, 0, 1 };
    }
}
