/*
 * Runs Wwise events through a fixed pool of reusable handles and reports each successful post to
 * the Fired feed. Initialize fills the pool. AllocateHandle takes the first slot whose status is
 * None, binds it to an event and host, and returns a small struct that carries the slot's version,
 * so a struct made before a rebind fails Validate. Playback calls pass from the struct to the
 * pooled handle, which posts or acts on the event through AkSoundEngine and records an EventState.
 * Engine callbacks are only queued in a list shared by every handle and take effect when Update
 * runs; a slot is free again only after ReleaseHandle or Dispose resets it.
 */
using AK;
using AK.Wwise;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Moon.Wwise.MoonWwiseTypes;
using Ak.Wwise.Manifest;

namespace Moon.Wwise
{
    public class WwiseEventSystem
    {
        /// <summary>
        /// The pool built by Initialize; it stays null until then, so Initialize must run before
        /// any handle is allocated.
        /// </summary>
        private SoundHandleProtected[] m_handles;

        /// <summary>
        /// Static, so one list is shared by every WwiseEventSystem; Dispose empties it.
        /// </summary>
        private static List<uint> s_openSequences = new List<uint>();

        private uint[] m_playingIds;

        /// <summary>
        /// Each event fired through this system: its id and where it was fired.
        /// </summary>
        public readonly EventFeed<FiredEvent> Fired = new EventFeed<FiredEvent>();

        /// <summary>
        /// One Fired entry: the event id looked up from the post's playing id, and the host
        /// position at firing time. Vector3 is a struct, so the position is a snapshot and does not
        /// follow the host afterwards.
        /// </summary>
        public readonly struct FiredEvent
        {
            public readonly uint EventId;
            public readonly Vector3 Position;

            public FiredEvent(uint eventId, Vector3 position)
            {
                EventId = eventId;
                Position = position;
            }
        }

        /// <summary>
        /// One pooled playback slot. Its status also serves as the allocation flag, since only None
        /// counts as free. Its version counts binds so that wrapper structs can tell whether the
        /// slot was reused under them.
        /// </summary>
        internal class SoundHandleProtected
        {
            private EventReference m_event;

            private SoundHostReference m_host;

            private AkCallbackManager.EventCallback m_customEventCallback;

            private AkCallbackType m_customEventCallbackFlags;

            /// <summary>
            /// Readonly, so the same EventState object lasts for the handle's life; State hands out
            /// this object, and readers see later changes.
            /// </summary>
            private readonly EventState m_state = new EventState();

            /// <summary>
            /// -1 means never bound; the first Bind makes it 0, then 1, 2 and so on. BindSequence
            /// sets it to 0.
            /// </summary>
            private long m_version = -1;

            /// <summary>
            /// 0 means there is no post: before Play, after a failed post, and after Reset.
            /// DispatchAction skips when it is 0, and ProcessCallback compares incoming playing ids
            /// against it.
            /// </summary>
            private uint m_postId;

            /// <summary>
            /// When set, the dynamic sequence tied to m_postId is closed by Stop, by a successful
            /// Stop, Break or ReleaseEnvelope action, or by Reset. Bind sets it for dialogue
            /// events, Play for calls with seq args, and BindSequence from its argument.
            /// </summary>
            private bool m_requiresManualSequenceClose;

            /// <summary>
            /// The post id is a dynamic sequence this handle controls (DialogueEventReference.Post).
            /// </summary>
            private bool m_isSequence;

            /// <summary>
            /// Static queue shared by all handles: CallbackInvoked appends to it, and
            /// ProcessedQueuedCallbacks drains it.
            /// </summary>
            private static List<CallbackData> QueuedCallbacks = new List<CallbackData>();

            public long Version => m_version;

            /// <summary>
            /// Any status other than None counts, so Idle, Stopped and Finished slots stay taken
            /// until Reset.
            /// </summary>
            public bool IsActive => m_state.IsDispatched;

            public uint PostId => m_postId;

            public EventState State => m_state;

            /// <summary>
            /// Plain play with no seq args, so both the sequence checks and the sequence operation
            /// are skipped.
            /// </summary>
            public void Play(object context)
            {
                Play(context, default, null, null, null);
            }

            public void Play(object context, uint[] seqArgs, int? fadeTime, AkCurveInterpolation? fadeType, bool? leaveSeqOpen)
            {
                // Sequence checks run before the event is posted, so a refused call plays nothing.
                // An event the manifest does not hold has no flags to check; its post fails below.
                if (seqArgs != null && seqArgs.Length != 0)
                {
                    if (!m_event.IsValid())
                    {
                        throw new ArgumentException($"{m_event.Name} Invalid wise event (sequence operation), cannot call Play for {m_host.GetName()}");
                    }
                    if (m_event.Data is { } data && !data.Flags.HasFlag(MediaItemFlags.IsSequence))
                    {
                        throw new ArgumentException(m_event.Name + " is not a valid sequence and can not have sequence elements, set to script/debug only, cannot call Play");
                    }
                }
                // Asks for EndOfEvent and Duration callbacks, routed to CallbackInvoked; the
                // engine passes context back as the callback cookie.
                m_postId = AkSoundEngine.PostEvent(m_event.Name, m_host, (uint)(AkCallbackType.AK_EndOfEvent | AkCallbackType.AK_Duration), CallbackInvoked, context);
                // On a failed post the status stays Idle from Bind, so Stop then returns early and
                // Pause throws.
                if (m_postId == 0)
                {
                    DebugLogger.LogWarning($"{m_event} has no post id, skiping play call in event system");
                    return;
                }
                if (seqArgs != null && seqArgs.Length != 0)
                {
                    WwiseManipulator.Instance.AddAndApplySeqOperation(seqArgs, fadeType, fadeTime, m_postId);
                    // Only an explicit false asks for a manual close: null gives false, true gives
                    // false, false gives true. This overwrites the value Bind set for a dialogue
                    // event; with no seq args, Bind's value stays.
                    m_requiresManualSequenceClose = leaveSeqOpen == false;
                }
                // Points the engine callback for the new post id back at CallbackInvoked and
                // clears any custom callback stored earlier.
                RegisterCallback(AkCallbackType.AK_EndOfEvent | AkCallbackType.AK_Duration, null);
                m_state.ApplyStatus(EventStatus.Playing);
            }

            public void Stop(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                // An Idle handle has nothing posted, so there is nothing to stop. A None status is
                // not Idle and goes on.
                if (m_state.IsIdle)
                {
                    return;
                }
                // A dialogue event's sequence is closed before the Stop action is dispatched (a
                // controlled sequence only after its stop). The flag is not cleared here, so
                // DispatchAction may close the sequence again on success.
                if (m_requiresManualSequenceClose && !m_isSequence)
                {
                    CloseDynamicSequence();
                }
                DispatchAction(AkActionOnEventType.AkActionOnEventType_Stop, transitTimeMs, curve, context);
                // A handle that was paused also gets a Pause action, with the same fade, after the
                // Stop.
                if (m_state.IsPaused)
                {
                    DispatchAction(AkActionOnEventType.AkActionOnEventType_Pause, transitTimeMs, curve, context);
                }
                // Drops any custom callback, so later callbacks of this post only update the
                // status.
                RegisterCallback(AkCallbackType.AK_EndOfEvent | AkCallbackType.AK_Duration, null);
                // A later EndOfEvent for the same post, processed in Update, still turns this into
                // Finished.
                m_state.ApplyStatus(EventStatus.Stopped);
            }

            public void Pause(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                if (m_state.IsPaused)
                {
                    return;
                }
                // Idle means no successful post, so pausing throws instead of returning quietly;
                // Stopped and Finished handles are not rejected here.
                if (m_state.IsIdle)
                {
                    throw new InvalidOperationException($"Cannot pause handle that is not playing {m_host}, {m_event.Name}");
                }
                DispatchAction(AkActionOnEventType.AkActionOnEventType_Pause, transitTimeMs, curve, context);
                m_state.ApplyStatus(EventStatus.Paused);
            }

            public void Resume(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                // Paused gives a Resume action and Playing; any other status gives a Stop action
                // and Idle. DispatchAction does not change the status, so both IsPaused reads
                // agree.
                DispatchAction(m_state.IsPaused ? AkActionOnEventType.AkActionOnEventType_Resume : AkActionOnEventType.AkActionOnEventType_Stop, transitTimeMs, curve, context);
                m_state.ApplyStatus(m_state.IsPaused ? EventStatus.Playing : EventStatus.Idle);
            }

            public void Break(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                DispatchAction(AkActionOnEventType.AkActionOnEventType_Break, transitTimeMs, curve, context);
                // BreakApplied is recorded even when DispatchAction skipped the action for a zero
                // post id.
                m_state.ApplyStatus(EventStatus.BreakApplied);
            }

            public void ReleaseEnvelope(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                // No status change; the status moves only when the engine's callbacks are
                // processed.
                DispatchAction(AkActionOnEventType.AkActionOnEventType_ReleaseEnvelope, transitTimeMs, curve, context);
            }

            public void RegisterCallback(AkCallbackType flags, AkCallbackManager.EventCallback callback)
            {
                // The engine callback is always CallbackInvoked, so engine calls still go through
                // the queue; the custom callback is called from ProcessCallback afterwards.
                WwiseManipulator.Instance.EditEventCallback(m_postId, flags, CallbackInvoked);
                m_customEventCallback = callback;
                // Stored only: ProcessCallback invokes the custom callback for every queued
                // callback of the current post, whatever these flags are.
                m_customEventCallbackFlags = flags;
            }

            private void DispatchAction(AkActionOnEventType action, int transitTimeMs, AkCurveInterpolation curve, object context)
            {
                if (m_postId == 0)
                {
                    WwiseTracing.LogWarning(m_event.Name + " has an unknown id due to missing value, skipping action due to short circuit (shouldn't happen unless you messed with the events)");
                    return;
                }
                // Controlled sequences act on the sequence id through SequenceAction. Other
                // handles pass the event name, host and post id, so the action reaches only this
                // post.
                AKRESULT error = m_isSequence ? SequenceAction(action, transitTimeMs, curve) : AkSoundEngine.ExecuteActionOnEvent(m_event.Name, action, m_host, transitTimeMs, curve, m_postId);
                WwiseManipulator.Instance.EvaluateResult(error);
                // Counted for each dispatched action, whatever its result.
                TotalComposite.Increment(TotalComposite.WiseEventsTriggered);
                // A controlled sequence answers ReleaseEnvelope with AK_NotImplemented, which is
                // not a success, so that case never closes. The close goes into a delegate handed
                // to DebugLogger.UExec, and that same delegate clears the flag.
                if (m_requiresManualSequenceClose && error == AKRESULT.AK_Success && (action == AkActionOnEventType.AkActionOnEventType_Stop || action == AkActionOnEventType.AkActionOnEventType_Break || action == AkActionOnEventType.AkActionOnEventType_ReleaseEnvelope))
                {
                    DebugLogger.UExec(delegate
                    {
                        CloseDynamicSequence();
                        m_requiresManualSequenceClose = false;
                    });
                }
            }

            /// <summary>
            /// A controlled sequence knows Stop, Break, Pause and Resume only.
            /// </summary>
            private AKRESULT SequenceAction(AkActionOnEventType action, int transitTimeMs, AkCurveInterpolation curve) => action switch
            {
                AkActionOnEventType.AkActionOnEventType_Stop => AkSoundEngine.DynamicSequenceStop(m_postId, transitTimeMs, curve),
                AkActionOnEventType.AkActionOnEventType_Break => AkSoundEngine.DynamicSequenceBreak(m_postId),
                AkActionOnEventType.AkActionOnEventType_Pause => AkSoundEngine.DynamicSequencePause(m_postId, transitTimeMs, curve),
                AkActionOnEventType.AkActionOnEventType_Resume => AkSoundEngine.DynamicSequenceResume(m_postId, transitTimeMs, curve),
                _ => AKRESULT.AK_NotImplemented
            };

            /// <summary>
            /// Runs when the engine calls back; nothing is applied here. The call is stored with
            /// this handle and applied when Update drains the queue.
            /// </summary>
            private void CallbackInvoked(object cookie, AkCallbackType type, AkCallbackInfo info)
            {
                QueuedCallbacks.Add(new CallbackData
                {
                    SoundHandle = this,
                    Cookie = cookie,
                    Info = info,
                    Type = type
                });
            }

            private void ProcessCallback(object cookie, AkCallbackType type, AkCallbackInfo info)
            {
                // A callback of a post this handle no longer holds (released or rebound since) is
                // dropped, so it cannot change the status of a free or rebound slot.
                if ((info as AkEventCallbackInfo)?.playingID != m_postId)
                {
                    return;
                }
                // The custom callback runs before the switch below, so reading Status inside it
                // gives the status from before this callback.
                m_customEventCallback?.Invoke(cookie, type, info);
                // Only EndOfEvent and Duration change the status; other types leave it as it is.
                switch (type)
                {
                    case AkCallbackType.AK_EndOfEvent:
                        // Finished still counts as active, so the slot is not freed until Reset.
                        m_state.ApplyStatus(EventStatus.Finished);
                        TotalComposite.Increment(TotalComposite.WiseEventCompletion);
                        break;
                    case AkCallbackType.AK_Duration:
                        m_state.ApplyStatus(EventStatus.Playing);
                        break;
                    case AkCallbackType.AK_MusicPlayStarted:
                        break;
                }
            }

            public static void ProcessedQueuedCallbacks()
            {
                // Count is read again on each pass, so entries added while the loop runs are
                // handled in the same call before Clear.
                for (int i = 0; i < QueuedCallbacks.Count; i++)
                {
                    CallbackData callbackData = QueuedCallbacks[i];
                    callbackData.SoundHandle.ProcessCallback(callbackData.Cookie, callbackData.Type, callbackData.Info);
                }
                QueuedCallbacks.Clear();
            }

            public long Bind(EventReference wiseEvent, ISoundHost host)
            {
                // The pool only hands out None slots, so this throw catches a Bind on a slot that
                // is still in use.
                if (IsActive)
                {
                    throw new InvalidOperationException($"Tried to bound {wiseEvent.Name} but handle was already assigned to: {m_event.Name}, {m_host.GetDesignation()}");
                }
                // This runs before any field is assigned, so a failed Bind leaves the slot at None
                // and free.
                if (!wiseEvent.IsValid())
                {
                    throw new ArgumentException($"{wiseEvent.Name} Tried to bound wise event but was invalid, cannot call Play for {host.GetName()}");
                }
                m_event = wiseEvent;
                m_host = new SoundHostReference(host);
                // Example: a fresh slot goes from -1 to 0; a slot bound twice before goes from 1
                // to 2.
                long version = (m_version = m_version < 0 ? 0 : (m_version + 1));
                // Idle makes the slot active at once, so the next GetFreeSoundHandle skips it even
                // before Play.
                m_state.ApplyStatus(EventStatus.Idle);
                MoonWwiseTypes.EventData? data = wiseEvent.Data;
                if (data.HasValue && data.Value.IsDialogue)
                {
                    // There is no else branch: a non-dialogue event keeps the flag's previous
                    // value, which Reset leaves false for a pooled slot.
                    m_requiresManualSequenceClose = true;
                }
                // Any callbacks still queued from an earlier post no longer match and are dropped.
                m_postId = 0u;
                return version;
            }

            /// <summary>
            /// Binds to a sequence already open, not to an event. The version is always 0, and the
            /// handle comes new from the DialogueEventSoundHandle constructor rather than from the
            /// pool.
            /// </summary>
            public long BindSequence(ISoundHost host, uint sequenceId, bool leaveSeqOpen)
            {
                m_event = EventReference.Empty;
                m_host = new SoundHostReference(host);
                m_postId = sequenceId;
                m_isSequence = true;
                m_requiresManualSequenceClose = !leaveSeqOpen;
                // A sequence that failed to open stays Idle, like a failed post.
                m_state.ApplyStatus(sequenceId == 0 ? EventStatus.Idle : EventStatus.Playing);
                return m_version = 0;
            }

            private void CloseDynamicSequence()
            {
                // A controlled sequence is closed directly by its id. Otherwise the sequence
                // operation registered for this post in Play is ejected and closed through
                // WwiseManipulator.
                if (m_isSequence)
                {
                    WwiseManipulator.Instance.EvaluateResult(AkSoundEngine.DynamicSequenceClose(m_postId));
                }
                else
                {
                    WwiseManipulator.Instance.EjectCurrentSeqOperationAndClose(m_postId);
                }
            }

            /// <summary>
            /// Frees the slot. It closes a flagged sequence first, then clears the event, host,
            /// callback and post id, and sets the status to None. The version is kept; the next
            /// Bind raises it.
            /// </summary>
            public void Reset()
            {
                if (m_requiresManualSequenceClose)
                {
                    CloseDynamicSequence();
                }
                m_event = new EventReference();
                m_host = default(SoundHostReference);
                m_customEventCallback = null;
                m_customEventCallbackFlags = AkCallbackType.AK_EndOfEvent;
                m_postId = 0u;
                m_requiresManualSequenceClose = false;
                // None is what GetFreeSoundHandle looks for, so the slot can be taken again from
                // here on.
                m_state.Reset();
            }

            /// <summary>
            /// One queued engine callback, kept with the handle that must process it.
            /// </summary>
            private struct CallbackData
            {
                public SoundHandleProtected SoundHandle;

                public object Cookie;

                public AkCallbackType Type;

                public AkCallbackInfo Info;
            }
        }
        /// <summary>
        /// Version-checked wrapper over a pooled or sequence handle; its Play accepts seq args and
        /// fades. As a struct it is copied on assignment, so m_triggered is set only on the copy
        /// whose Play ran.
        /// </summary>
        public struct DialogueEventSoundHandle
        {
            private readonly SoundHandleProtected m_handle;

            /// <summary>
            /// The slot's version at bind time; Validate compares it with the slot's current
            /// version.
            /// </summary>
            private readonly long m_handleVersion;

            private bool m_triggered;

            internal DialogueEventSoundHandle(SoundHandleProtected sndHandle, long handleVersion)
            {
                m_handle = sndHandle;
                m_handleVersion = handleVersion;
                m_triggered = false;
            }

            /// <summary>
            /// A handle on a dynamic sequence already opened and playing on the host.
            /// </summary>
            public DialogueEventSoundHandle(ISoundHost host, uint sequenceId, bool leaveSeqOpen)
            {
                m_handle = new SoundHandleProtected();
                m_handleVersion = m_handle.BindSequence(host, sequenceId, leaveSeqOpen);
                // A sequence that opened (nonzero id) counts as triggered without Play.
                m_triggered = sequenceId != 0;
            }

            public void Play(object context, uint[] seqArgs, int? fadeTime, AkCurveInterpolation? fadeType, bool? leaveSeqOpen)
            {
                Validate();
                // The profiler scope is disposed when the using block ends, also when Play throws.
                using (new TotalScopedProfiler($"WwiseHandleDialoguePlay ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_triggered = true;
                    m_handle.Play(context, seqArgs, fadeTime, fadeType, leaveSeqOpen);
                }
            }

            /// <summary>
            /// False after ReleaseHandle, because the slot is None, and false after a rebind,
            /// because the versions differ.
            /// </summary>
            public bool IsAllocated => m_handleVersion == m_handle.Version && m_handle.IsActive;

            public bool IsValid => IsAllocated && m_triggered;

            public void Stop(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandleStop ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.Stop(context, transitTimeMs, curve);
                }
            }

            public void Pause(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandlePause ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.Pause(context, transitTimeMs, curve);
                }
            }

            public void Resume(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandleResume ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.Resume(context, transitTimeMs, curve);
                }
            }

            public void Break(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandleBreak ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.Break(context, transitTimeMs, curve);
                }
            }

            public void ReleaseEnvelope(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandleRelease ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.ReleaseEnvelope(context, transitTimeMs, curve);
                }
            }

            /// <summary>
            /// Not validated: it reads the slot's current status even after a release or rebind.
            /// </summary>
            public EventStatus Status => m_handle.State.Status;

            public uint PostId
            {
                get
                {
                    Validate();
                    return m_handle.PostId;
                }
            }

            /// <summary>
            /// Afterwards the slot is free. This struct's version still matches until the slot is
            /// bound again, but IsAllocated is already false.
            /// </summary>
            public void ReleaseHandle()
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandleRelease ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.Reset();
                }
            }

            public void RegisterCallback(AkCallbackType flags, AkCallbackManager.EventCallback callback)
            {
                Validate();
                m_handle.RegisterCallback(flags, callback);
            }

            /// <summary>
            /// Checks the version only. The message includes the second line of the current stack
            /// trace.
            /// </summary>
            private void Validate()
            {
                if (m_handleVersion != m_handle.Version)
                {
                    throw new InvalidOperationException($"{m_handle.State} has a mismatching version from handle version {m_handleVersion}, it's no longer safe to use this handle, an invalid sound handle was given through {new StackTrace().ToString().Split('\n').Skip(1).FirstOrDefault()}");
                }
            }
        }
        /// <summary>
        /// Version-checked wrapper for plain events; same copy rule for m_triggered as the dialogue
        /// handle.
        /// </summary>
        public struct SoundHandle
        {
            private readonly SoundHandleProtected m_handle;

            private readonly long m_handleVersion;

            private bool m_triggered;

            internal SoundHandle(SoundHandleProtected sndHandle, long handleVersion)
            {
                m_handle = sndHandle;
                m_handleVersion = handleVersion;
                m_triggered = false;
            }

            public void Play(object context)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandlePlay ({m_handle.PostId}, {m_handleVersion})"))
                {
                    // Set before the post, so a post that returns 0 still marks this copy
                    // triggered. The slot stays Idle and active, so IsValid is true; PostId shows
                    // the 0.
                    m_triggered = true;
                    m_handle.Play(context);
                }
            }

            public bool IsAllocated => m_handleVersion == m_handle.Version && m_handle.IsActive;

            public bool IsValid => IsAllocated && m_triggered;

            public void Stop(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandleStop ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.Stop(context, transitTimeMs, curve);
                }
            }

            public void Pause(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandlePause ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.Pause(context, transitTimeMs, curve);
                }
            }

            public void Resume(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandleResume ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.Resume(context, transitTimeMs, curve);
                }
            }

            public void Break(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandleBreak ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.Break(context, transitTimeMs, curve);
                }
            }

            public void ReleaseEnvelope(object context, int transitTimeMs = 0, AkCurveInterpolation curve = AkCurveInterpolation.AkCurveInterpolation_Linear)
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandleRelease ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.ReleaseEnvelope(context, transitTimeMs, curve);
                }
            }

            /// <summary>
            /// Not validated, like the dialogue handle's Status.
            /// </summary>
            public EventStatus Status => m_handle.State.Status;

            public uint PostId
            {
                get
                {
                    Validate();
                    return m_handle.PostId;
                }
            }

            public void ReleaseHandle()
            {
                Validate();
                using (new TotalScopedProfiler($"WwiseHandleRelease ({m_handle.PostId}, {m_handleVersion})"))
                {
                    m_handle.Reset();
                }
            }

            public void RegisterCallback(AkCallbackType flags, AkCallbackManager.EventCallback callback)
            {
                Validate();
                m_handle.RegisterCallback(flags, callback);
            }

            /// <summary>
            /// Same version check as the dialogue handle.
            /// </summary>
            private void Validate()
            {
                if (m_handleVersion != m_handle.Version)
                {
                    throw new InvalidOperationException($"{m_handle.State} has a mismatching version from handle version {m_handleVersion}, it's no longer safe to use this handle, an invalid sound handle was given through {new StackTrace().ToString().Split('\n').Skip(1).FirstOrDefault()}");
                }
            }
        }
        /// <summary>
        /// Mutable status holder shared by a slot and its wrappers; each predicate tests for one
        /// status value.
        /// </summary>
        public class EventState
        {
            public EventStatus Status = EventStatus.None;

            public bool IsDispatched => Status != EventStatus.None;

            public bool IsPlaying => Status == EventStatus.Playing;

            /// <summary>
            /// Stopped comes from Stop; a natural end shows as Finished instead.
            /// </summary>
            public bool IsForceStopped => Status == EventStatus.Stopped;

            public bool IsFinished => Status == EventStatus.Finished;

            public bool IsIdle => Status == EventStatus.Idle;

            public bool IsPaused => Status == EventStatus.Paused;

            public void Reset()
            {
                Status = EventStatus.None;
            }

            /// <summary>
            /// The counter is incremented on every call, even when the status does not change.
            /// </summary>
            public void ApplyStatus(EventStatus status)
            {
                Status = status;
                TotalComposite.Increment(TotalComposite.WiseEventTransition);
            }
        }

        /// <summary>
        /// None is a free slot. Idle is bound but not playing. Play and Duration callbacks set
        /// Playing, and EndOfEvent sets Finished.
        /// </summary>
        public enum EventStatus
        {
            None,
            Idle,
            Playing,
            Paused,
            Stopped,
            BreakApplied,
            Finished
        }
        public void Initialize(AkWwiseInitializationSettings config)
        {
            // m_handles is sized by WwiseMoonSettings.MaxControlledEvents. Each slot gets a new
            // handle.
            m_handles = new SoundHandleProtected[WwiseMoonSettings.MaxControlledEvents];
            // No slots are added later, so this setting caps how many handles can be taken at
            // once; beyond it GetFreeSoundHandle throws.
            for (int i = 0; i < m_handles.Length; i++)
            {
                m_handles[i] = new SoundHandleProtected();
            }
        }

        public uint FireAndForget(EventReference wiseEvent, ISoundHost host, object context)
        {
            // The handle is released right after Play, so the slot can be reused at once.
            // Callbacks still queued for the post are dropped by the pooled handle.
            SoundHandle handle = AllocateHandle(wiseEvent, host);
            handle.Play(context);
            uint postId = handle.PostId;
            handle.ReleaseHandle();
            // Returns the engine post id, 0 when the post failed.
            return RaiseFired(postId, host);
        }

        /// <summary>
        /// Play runs on the local struct before it is returned, so the caller's copy has
        /// m_triggered set. PostId validates, and RaiseFired's return value is not used.
        /// </summary>
        public DialogueEventSoundHandle Fire(DialogueEventReference wiseEvent, ISoundHost host, object context, uint[] seqArgs, int? fadeTime = null, AkCurveInterpolation? fadeType = null, bool? leaveSeqOpen = null)
        {
            DialogueEventSoundHandle dialogueEventSoundHandle = AllocateHandle(wiseEvent, host);
            dialogueEventSoundHandle.Play(context, seqArgs, fadeTime, fadeType, leaveSeqOpen);
            RaiseFired(dialogueEventSoundHandle.PostId, host);
            return dialogueEventSoundHandle;
        }

        /// <summary>
        /// Posts by id outside the pool: there is no handle, no callback and no status. If the
        /// engine is not initialized it returns 0 and nothing is raised.
        /// </summary>
        public uint FireAndForget(uint wiseEventId, ISoundHost host)
        {
            uint postId = 0u;
            if (AkSoundEngine.IsInitialized())
            {
                // Flags 0 and a null callback, so the engine reports nothing back for this post.
                postId = AkSoundEngine.PostEvent(wiseEventId, new SoundHostReference(host), 0u, null, null);
                if (postId == 0)
                {
                    WwiseTracing.LogWarning($"{wiseEventId} event was not found fired, caching.");
                }
            }
            return RaiseFired(postId, host);
        }

        /// <summary>
        /// Each posted event goes to the Fired feed with its event id and its host's position.
        /// </summary>
        private uint RaiseFired(uint postId, ISoundHost host)
        {
            if (postId != 0)
            {
                Fired.Raise(new FiredEvent(AkSoundEngine.GetEventIDFromPlayingID(postId), host.Position));
            }
            return postId;
        }

        public SoundHandle AllocateHandle(EventReference wiseEvent, ISoundHost host)
        {
            // Checked before a slot is taken, so a null host uses up no slot.
            if (host == null)
            {
                throw new InvalidOperationException("Host is invalid, cannot bind sound");
            }
            SoundHandleProtected freeSoundHandle = GetFreeSoundHandle();
            long handleVersion = freeSoundHandle.Bind(wiseEvent, host);
            return new SoundHandle(freeSoundHandle, handleVersion);
        }

        public DialogueEventSoundHandle AllocateHandle(DialogueEventReference wiseEvent, ISoundHost host)
        {
            if (host == null)
            {
                throw new InvalidOperationException("Host is invalid, cannot bind sound");
            }
            SoundHandleProtected freeSoundHandle = GetFreeSoundHandle();
            long handleVersion = freeSoundHandle.Bind(wiseEvent, host);
            return new DialogueEventSoundHandle(freeSoundHandle, handleVersion);
        }

        /// <summary>
        /// Linear scan from index 0 that returns the first free slot; with slots 0 and 1 taken and
        /// 2 free, it returns slot 2.
        /// </summary>
        private SoundHandleProtected GetFreeSoundHandle()
        {
            for (int i = 0; i < m_handles.Length; i++)
            {
                if (!m_handles[i].IsActive)
                {
                    return m_handles[i];
                }
            }
            throw new IndexOutOfRangeException("Every handle is active");
        }

        public void StopAll()
        {
            // Acts on every game object in the engine; handle statuses change only through
            // callbacks processed later.
            if (AkSoundEngine.IsInitialized())
            {
                AkSoundEngine.StopAll();
            }
        }

        public void StopAllOnObject(ISoundHost host, float fadeTime, AkCurveInterpolation fadeCurve)
        {
            // Seconds are converted to milliseconds and truncated: 0.5 gives 500, 0.0004 gives 0.
            // Unlike StopAll, this does not check IsInitialized.
            AkSoundEngine.ExecuteActionOnAll(new SoundHostReference(host), AkActionOnEventType.AkActionOnEventType_Stop, (int)(fadeTime * 1000f), fadeCurve);
        }

        /// <summary>
        /// Statuses driven by engine callbacks (Finished, and Playing on Duration) change only
        /// here, so this must be called regularly.
        /// </summary>
        public void Update()
        {
            SoundHandleProtected.ProcessedQueuedCallbacks();
        }

        public void Dispose()
        {
            if (s_openSequences != null)
            {
                s_openSequences.Clear();
            }
            if (m_handles != null)
            {
                // Reset closes each flagged sequence and frees the slot. The handle objects stay
                // in the array with their versions kept.
                for (int i = 0; i < m_handles.Length; i++)
                {
                    m_handles[i].Reset();
                }
            }
        }
    }
}
