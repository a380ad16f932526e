namespace Moon.Wwise
{
    /// <summary>
    /// Overloads for one to four uint sequence arguments, given as a single value or a tuple.
    /// Callers can pass a fixed count without building an array.
    /// </summary>
    public static class DialogueSoundHandleExtensions
    {
        /// <summary>
        /// Shared scratch arrays, one per argument count, reused across calls instead of allocated
        /// each time. Being static and shared, they are not safe for concurrent callers.
        /// </summary>
        private static readonly uint[][] s_tempSeqArgs;

        /// <summary>
        /// fadeTime, fadeType and leaveSeqOpen are nullable so that leaving one as null means no
        /// value was given for it.
        /// </summary>
        public static void Play(this WwiseEventSystem.DialogueEventSoundHandle handle, object context,
            uint seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        public static void Play(this WwiseEventSystem.DialogueEventSoundHandle handle, object context,
            (uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        public static void Play(this WwiseEventSystem.DialogueEventSoundHandle handle, object context,
            (uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        public static void Play(this WwiseEventSystem.DialogueEventSoundHandle handle, object context,
            (uint, uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        /// <summary>
        /// Fire plays the dialogue event on an existing host, with the same sequence-argument
        /// shapes as Play.
        /// </summary>
        public static void Fire(this WwiseEventSystem target, MoonWwiseTypes.DialogueEventReference wiseEvent,
            ISoundHost host, object context,
            uint seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        public static void Fire(this WwiseEventSystem target, MoonWwiseTypes.DialogueEventReference wiseEvent,
            ISoundHost host, object context,
            (uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        public static void Fire(this WwiseEventSystem target, MoonWwiseTypes.DialogueEventReference wiseEvent,
            ISoundHost host, object context,
            (uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        public static void Fire(this WwiseEventSystem target, MoonWwiseTypes.DialogueEventReference wiseEvent,
            ISoundHost host, object context,
            (uint, uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        /// <summary>
        /// FireAndForget plays at a world position under the given name, with no host supplied by
        /// the caller.
        /// </summary>
        public static void FireAndForget(this WwiseGameObjectSystem target, string name,
            MoonWwiseTypes.DialogueEventReference wiseEvent, UnityEngine.Vector3 position,
            object context, uint seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        public static void FireAndForget(this WwiseGameObjectSystem target, string name,
            MoonWwiseTypes.DialogueEventReference wiseEvent, UnityEngine.Vector3 position,
            object context, (uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        public static void FireAndForget(this WwiseGameObjectSystem target, string name,
            MoonWwiseTypes.DialogueEventReference wiseEvent, UnityEngine.Vector3 position,
            object context, (uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }

        public static void FireAndForget(this WwiseGameObjectSystem target, string name,
            MoonWwiseTypes.DialogueEventReference wiseEvent, UnityEngine.Vector3 position,
            object context, (uint, uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
        }
    }
}
