namespace Moon.Wwise
{
    public static class SoundEffectsManager
    {
        /// <summary>
        /// Set while the player is shutting down, when the engine is no longer to be called.
        /// </summary>
        public static bool IsIL2CPPInStop;

        public static int UnityFrameCount => UnityEngine.Time.frameCount;
    }
}
