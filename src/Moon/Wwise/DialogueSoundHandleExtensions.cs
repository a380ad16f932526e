/*
 * Extension methods that let dialogue events be played or fired with one to four uint sequence
 * arguments given as a single value or a tuple. Every public overload turns its arguments into an
 * array through Util.MakeSequence and forwards to the matching call that takes an array. Play
 * works on an existing dialogue handle. Fire posts on a given host and drops the returned handle.
 * FireAndForget borrows an artificial host at a world position and hands it back once the event
 * ends.
 */
namespace Moon.Wwise
{
    using MoonWwiseTypes.Implementations;

    public static class DialogueSoundHandleExtensions
    {
        /// <summary>
        /// One preallocated array per arity, indexed by arity minus one; the same instance goes to
        /// Util.MakeSequence on every call of that arity, from all three method groups.
        /// </summary>
        private static readonly uint[][] s_tempSeqArgs = { new uint[1], new uint[2], new uint[3], new uint[4] };

        public static void Play(this WwiseEventSystem.DialogueEventSoundHandle handle, object context,
            uint seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            // A single value goes with the length-one buffer at index 0; each tuple overload below
            // uses the buffer matching its arity, e.g. a (uint, uint, uint) goes with
            // s_tempSeqArgs[2].
            handle.Play(context, Util.MakeSequence(seqArgs, s_tempSeqArgs[0]), fadeTime, fadeType, leaveSeqOpen);
        }

        public static void Play(this WwiseEventSystem.DialogueEventSoundHandle handle, object context,
            (uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            // Tuple items are passed in order, so Item1 comes first in the sequence.
            handle.Play(context, Util.MakeSequence(seqArgs.Item1, seqArgs.Item2, s_tempSeqArgs[1]), fadeTime, fadeType, leaveSeqOpen);
        }

        public static void Play(this WwiseEventSystem.DialogueEventSoundHandle handle, object context,
            (uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            handle.Play(context, Util.MakeSequence(seqArgs.Item1, seqArgs.Item2, seqArgs.Item3, s_tempSeqArgs[2]), fadeTime, fadeType, leaveSeqOpen);
        }

        public static void Play(this WwiseEventSystem.DialogueEventSoundHandle handle, object context,
            (uint, uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            handle.Play(context, Util.MakeSequence(seqArgs.Item1, seqArgs.Item2, seqArgs.Item3, seqArgs.Item4, s_tempSeqArgs[3]), fadeTime, fadeType, leaveSeqOpen);
        }

        /// <summary>
        /// Fire plays the dialogue event on an existing host, with the same sequence-argument
        /// shapes as Play; the pooled handle is released at once, as FireAndForget does.
        /// </summary>
        public static void Fire(this WwiseEventSystem target, MoonWwiseTypes.DialogueEventReference wiseEvent,
            ISoundHost host, object context,
            uint seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            // The handle is released at once, so the caller keeps no handle with which to stop or
            // follow the line.
            target.Fire(wiseEvent, host, context, Util.MakeSequence(seqArgs, s_tempSeqArgs[0]), fadeTime, fadeType, leaveSeqOpen).ReleaseHandle();
        }

        public static void Fire(this WwiseEventSystem target, MoonWwiseTypes.DialogueEventReference wiseEvent,
            ISoundHost host, object context,
            (uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            target.Fire(wiseEvent, host, context, Util.MakeSequence(seqArgs.Item1, seqArgs.Item2, s_tempSeqArgs[1]), fadeTime, fadeType, leaveSeqOpen).ReleaseHandle();
        }

        public static void Fire(this WwiseEventSystem target, MoonWwiseTypes.DialogueEventReference wiseEvent,
            ISoundHost host, object context,
            (uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            target.Fire(wiseEvent, host, context, Util.MakeSequence(seqArgs.Item1, seqArgs.Item2, seqArgs.Item3, s_tempSeqArgs[2]), fadeTime, fadeType, leaveSeqOpen).ReleaseHandle();
        }

        public static void Fire(this WwiseEventSystem target, MoonWwiseTypes.DialogueEventReference wiseEvent,
            ISoundHost host, object context,
            (uint, uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            target.Fire(wiseEvent, host, context, Util.MakeSequence(seqArgs.Item1, seqArgs.Item2, seqArgs.Item3, seqArgs.Item4, s_tempSeqArgs[3]), fadeTime, fadeType, leaveSeqOpen).ReleaseHandle();
        }

        public static void FireAndForget(this WwiseGameObjectSystem target, string name,
            MoonWwiseTypes.DialogueEventReference wiseEvent, UnityEngine.Vector3 position,
            object context, uint seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            // Forwards to the private overload that holds the host and end-of-event logic; each
            // public FireAndForget differs only in how the sequence array is built.
            FireAndForget(target, name, wiseEvent, position, context, Util.MakeSequence(seqArgs, s_tempSeqArgs[0]), fadeTime, fadeType, leaveSeqOpen);
        }

        public static void FireAndForget(this WwiseGameObjectSystem target, string name,
            MoonWwiseTypes.DialogueEventReference wiseEvent, UnityEngine.Vector3 position,
            object context, (uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            FireAndForget(target, name, wiseEvent, position, context, Util.MakeSequence(seqArgs.Item1, seqArgs.Item2, s_tempSeqArgs[1]), fadeTime, fadeType, leaveSeqOpen);
        }

        public static void FireAndForget(this WwiseGameObjectSystem target, string name,
            MoonWwiseTypes.DialogueEventReference wiseEvent, UnityEngine.Vector3 position,
            object context, (uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            FireAndForget(target, name, wiseEvent, position, context, Util.MakeSequence(seqArgs.Item1, seqArgs.Item2, seqArgs.Item3, s_tempSeqArgs[2]), fadeTime, fadeType, leaveSeqOpen);
        }

        public static void FireAndForget(this WwiseGameObjectSystem target, string name,
            MoonWwiseTypes.DialogueEventReference wiseEvent, UnityEngine.Vector3 position,
            object context, (uint, uint, uint, uint) seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            FireAndForget(target, name, wiseEvent, position, context, Util.MakeSequence(seqArgs.Item1, seqArgs.Item2, seqArgs.Item3, seqArgs.Item4, s_tempSeqArgs[3]), fadeTime, fadeType, leaveSeqOpen);
        }

        /// <summary>
        /// Fires on an artificial host taken at the position. The pooled handle is released at
        /// once; the line's sequence is closed and the host goes back to the pool when the engine
        /// ends the event, or at once when the post failed.
        /// </summary>
        private static void FireAndForget(WwiseGameObjectSystem target, string name,
            MoonWwiseTypes.DialogueEventReference wiseEvent, UnityEngine.Vector3 position,
            object context, uint[] seqArgs, int? fadeTime, AkCurveInterpolation? fadeType, bool? leaveSeqOpen)
        {
            // When no artificial host can be taken, nothing is posted and no callback is
            // registered.
            var host = target.TakeArtificialSoundHost(name, position);
            if (host == null)
                return;

            // The event is posted through the global hub's event system; target only lends the
            // host and takes it back.
            var handle = Wwise.Current.Events.Fire(wiseEvent, host, context, seqArgs, fadeTime, fadeType, leaveSeqOpen);
            // PostId is copied before the handle is released because both the failure check and
            // the callback still need it afterwards.
            var postId = handle.PostId;
            handle.ReleaseHandle();
            // A post id of 0 counts as a failed post: no end-of-event will arrive, so the host
            // must be returned here or it would never go back to the pool.
            if (postId == 0)
                target.ReleaseArtificialSoundHost(host);
            else
                WwiseManipulator.Instance.EditEventCallback(postId, AkCallbackType.AK_EndOfEvent, (cookie, type, info) =>
                {
                    // The sequence operation is closed before the host is released, so the line is
                    // finished while its host is still held.
                    WwiseManipulator.Instance.EjectCurrentSeqOperationAndClose(postId);
                    target.ReleaseArtificialSoundHost(host);
                });
        }
    }
}
