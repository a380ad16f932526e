using System.Collections.Generic;

namespace Moon.Wwise
{
    /// <summary>
    /// Engine-side edits of posted events: the dynamic sequence a dialogue post plays its resolved line
    /// in, the callback of a playing id, and the check of an action's result.
    /// </summary>
    public class WwiseManipulator
    {
        public static readonly WwiseManipulator Instance = new WwiseManipulator();

        /// <summary>
        /// The dynamic sequence opened for each post id.
        /// </summary>
        readonly Dictionary<uint, uint> m_sequences = new Dictionary<uint, uint>();

        /// <summary>
        /// Resolves the dialogue line of the posted event for the arguments, opens a dynamic sequence on
        /// the event's game object, queues the line and plays it.
        /// </summary>
        public void AddAndApplySeqOperation(uint[] seqArgs, AkCurveInterpolation? fadeType, int? fadeTime, uint postId)
        {
            var nodeId = AkSoundEngine.ResolveDialogueEvent(AkSoundEngine.GetEventIDFromPlayingID(postId), seqArgs, (uint)seqArgs.Length);
            var sequenceId = AkSoundEngine.DynamicSequenceOpen(AkSoundEngine.GetGameObjectFromPlayingID(postId));
            if (nodeId == 0 || sequenceId == 0)
            {
                WwiseTracing.LogWarning($"[Wwise] No dialogue line for post {postId}, nothing queued");
                return;
            }

            AkSoundEngine.DynamicSequenceLockPlaylist(sequenceId).Enqueue(nodeId);
            AkSoundEngine.DynamicSequenceUnlockPlaylist(sequenceId);
            EvaluateResult(AkSoundEngine.DynamicSequencePlay(sequenceId, fadeTime ?? 0, fadeType ?? AkCurveInterpolation.AkCurveInterpolation_Linear));
            m_sequences[postId] = sequenceId;
        }

        public void EjectCurrentSeqOperationAndClose(uint postId)
        {
            if (m_sequences.Remove(postId, out var sequenceId))
                EvaluateResult(AkSoundEngine.DynamicSequenceClose(sequenceId));
        }

        public void EditEventCallback(uint postId, AkCallbackType flags, AkCallbackManager.EventCallback callback)
        {
            if (postId != 0)
                AkSoundEngine.SetEventCallback(postId, (uint)flags, callback);
        }

        public void EvaluateResult(AKRESULT result)
        {
            if (result != AKRESULT.AK_Success)
                WwiseTracing.LogWarning($"[Wwise] Engine call failed: {result}");
        }
    }
}
