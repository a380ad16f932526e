/*
 * Drives references, pooled event handles and dialogue sequences through a TestScene and checks
 * what reaches the sound engine. Results are read back through AkSoundEngine query helpers and
 * from the text the scene logs for engine calls (scene.Engine) and for messages (scene.Log). The
 * helpers build references the way loading leaves them, turn names into engine ids with
 * GetIDFromString, resolve a dialogue event and its arguments to an audio node, and capture only
 * the log text one action writes. Time advances only through scene.Frames, which is when the tests
 * expect event ends, released hosts and closed sequences to show up. Pool limits come from
 * WwiseMoonSettings, so the loops size themselves from its constants.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Moon.Wwise.MoonWwiseTypes;
using UnityEngine;
using Xunit;

namespace Moon.Wwise.Tests
{
    [Collection("Wwise")]
    public class EventTests
    {
        /// <summary>
        /// Footstep and Greeting are objects of the fixture manifest, an event and a dialogue
        /// event. Unknown is absent from it, so it resolves to id 0.
        /// </summary>
        const string Footstep = "C0000000-0000-4000-8000-000000000001", Greeting = "E0000000-0000-4000-8000-000000000001", Unknown = "0BADBAD0-0000-4000-8000-000000000000";

        /// <summary>A reference as Unity leaves it after loading: the guid set, then OnAfterDeserialize.</summary>
        static T Ref<T>(string guid, string group = null) where T : MediaItemReference, new()
        {
            var reference = new T { SerializedGuid = new Guid(guid) };
            // Only state and switch references have a group, and for them a group must be given,
            // since new Guid(null) throws ArgumentNullException.
            if (reference is MediaEnumReference e)
                e.GroupSerializedGuid = new Guid(group);
            reference.OnAfterDeserialize();
            return reference;
        }

        static uint Id(string name) => AkSoundEngine.GetIDFromString(name);

        /// <summary>
        /// The array and its count are both passed to the engine call. Node("Dialogue_Greeting", 1,
        /// 2) is the node a post with arguments (1, 2) is expected to queue.
        /// </summary>
        static uint Node(string dialogueEvent, params uint[] args) => AkSoundEngine.ResolveDialogueEvent(Id(dialogueEvent), args, (uint)args.Length);

        static string Log(TestScene scene, Action action)
        {
            // Remembers how long the log already is, runs the action, and returns only the text
            // appended after that point, so earlier messages cannot satisfy an assertion.
            var start = scene.Log.ToString().Length;
            action();
            return scene.Log.ToString()[start..];
        }

        [Fact]
        public void ReferencesResolveThroughTheManifestAndReachTheEngine()
        {
            using var scene = new TestScene();
            var host = scene.Add<SoundHost>("Emitter", new Vector3(1, 2, 3));
            // This is the id of the hub's default development host. Posts made without a host,
            // such as FireAndForget below, are expected to land on it, and so are global RTPC
            // values.
            var listener = scene.Hub.DefaultDevSoundHost.Id;
            var footstep = Ref<EventReference>(Footstep);

            // Post returns the engine's playing id, which maps back to the hashed event name.
            var playingId = footstep.Post(host.Id, this);
            Assert.Equal(Id("Play_Footstep"), AkSoundEngine.GetEventIDFromPlayingID(playingId));
            var ended = new List<uint>();
            // Only this post asks for AK_EndOfEvent, so after one frame the list must hold its
            // playing id alone, though three posts were made.
            var withCallback = footstep.Post(host.Id, new AK.Wwise.CallbackFlags { value = (uint)AkCallbackType.AK_EndOfEvent },
                (cookie, type, info) => ended.Add(((AkEventCallbackInfo)info).playingID), this);
            footstep.FireAndForget(this);
            Assert.Contains(AkSoundEngine.PlayingIds, id => AkSoundEngine.GetGameObjectFromPlayingID(id) == listener);
            scene.Frames(1);
            Assert.Equal(new[] { withCallback }, ended);

            // A reference saved before guids were strings keeps its guid as 16 bytes.
            var legacy = new EventReference { valueGuid = new Guid(Footstep).ToByteArray() };
            legacy.OnAfterDeserialize();
            Assert.Equal(Id("Play_Footstep"), legacy.GetId(this));

            var speed = Ref<RtpcReference>("3B2C6D10-5E11-4F2A-9F3E-1A2B3C4D5E60");
            // A per-object value lands on the host and a global value on the listener id, so the
            // two reads below see 3 and 5 separately.
            speed.SetValue(host.Id, 3f, this);
            speed.SetGlobalValue(5f, this);
            Assert.Equal(3f, AkSoundEngine.GetRTPCValue(Id("Player_Speed"), host.Id));
            Assert.Equal(5f, AkSoundEngine.GetRTPCValue(Id("Player_Speed"), listener));

            // The second guid is the state group; after SetValue, the group's current state must
            // be the Combat id.
            var combat = Ref<StateReference>("A1B2C3D4-0001-4000-8000-000000000002", "A1B2C3D4-0001-4000-8000-000000000001");
            combat.SetValue(this);
            Assert.Equal(Id("Combat"), combat.GetGroupsCurrentState(this));
            // Switches are set per object, so the switch is read back on the host.
            Ref<SwitchReference>("D0000000-0000-4000-8000-000000000003", "D0000000-0000-4000-8000-000000000001").SetValue(host.Id, this);
            Assert.Equal(Id("Stone"), AkSoundEngine.GetSwitch(Id("Surface"), host.Id));
        }

        [Fact]
        public void DialoguePostControlsTheSequenceItOpened()
        {
            using var scene = new TestScene();
            var host = scene.Add<SoundHost>("Speaker");
            var greeting = Ref<DialogueEventReference>(Greeting);

            // The tuple becomes the dialogue arguments. The post opens a dynamic sequence, and
            // PostId is that sequence's id, checked against the engine log.
            var handle = greeting.Post(host, (1u, 2u), this);
            var sequence = handle.PostId;
            Assert.Contains($"DynamicSequencePlay {sequence} [{Node("Dialogue_Greeting", 1, 2)}]", scene.Engine.ToString());
            handle.Pause(this);
            // OpenSequences maps an open sequence id to whether it is playing: Pause sets false,
            // Resume sets true, and Stop closes the sequence by removing its entry.
            Assert.False(AkSoundEngine.OpenSequences[sequence]);
            handle.Resume(this);
            Assert.True(AkSoundEngine.OpenSequences[sequence]);
            handle.Stop(this);
            Assert.False(AkSoundEngine.OpenSequences.ContainsKey(sequence));

            // With leaveSeqOpen, Stop only halts playback: the entry stays, set to false.
            var kept = greeting.Post(host, (1u, 2u, 3u, 4u, 5u), this, leaveSeqOpen: true);
            kept.Stop(this);
            Assert.False(AkSoundEngine.OpenSequences[kept.PostId]);

            // A single uint is accepted as the argument list too. Break is logged and closes the
            // sequence like Stop.
            var broken = greeting.Post(host, 1u, this);
            broken.Break(this);
            Assert.Contains($"DynamicSequenceBreak {broken.PostId}", scene.Engine.ToString());
            Assert.False(AkSoundEngine.OpenSequences.ContainsKey(broken.PostId));
        }

        [Fact]
        public void PooledHandleLivesThroughPlayPauseResumeAndTheEngineEnd()
        {
            using var scene = new TestScene();
            var host = scene.Add<SoundHost>("Emitter", new Vector3(4, 0, 0));
            var events = scene.Hub.Events;
            var footstep = Ref<EventReference>(Footstep);
            var fired = new List<WwiseEventSystem.FiredEvent>();
            events.Fired.Connect(fired.Add);

            // The handle starts Idle and only Play posts the event.
            var handle = events.AllocateHandle(footstep, host);
            Assert.Equal(WwiseEventSystem.EventStatus.Idle, handle.Status);
            handle.Play(this);
            var ends = new List<AkCallbackType>();
            // Registered after Play, the callback must still receive the end of this post.
            handle.RegisterCallback(AkCallbackType.AK_EndOfEvent, (cookie, type, info) => ends.Add(type));
            handle.Pause(this);
            Assert.True(AkSoundEngine.IsPaused(handle.PostId));
            handle.Resume(this);
            Assert.False(AkSoundEngine.IsPaused(handle.PostId));
            // The scene's engine ends the event across frames: after one frame the handle is still
            // Playing, and after the second it is Finished and the single end callback has
            // arrived.
            scene.Frames(1);
            Assert.Equal(WwiseEventSystem.EventStatus.Playing, handle.Status);
            scene.Frames(1);
            Assert.Equal(WwiseEventSystem.EventStatus.Finished, handle.Status);
            Assert.Equal(new[] { AkCallbackType.AK_EndOfEvent }, ends);
            handle.ReleaseHandle();

            var postId = events.FireAndForget(footstep, host, this);
            Assert.Contains(postId, AkSoundEngine.PlayingIds);
            // The overload taking a raw event id needs no reference or context and must still
            // return a non-zero post id.
            Assert.NotEqual(0u, events.FireAndForget(Id("Play_Ambience"), host));
            // Exactly two records are expected, in the order Play_Footstep then Play_Ambience,
            // though three posts were made since Fired was connected.
            Assert.Equal(new[] { Id("Play_Footstep"), Id("Play_Ambience") }, fired.ConvertAll(f => f.EventId));
            Assert.Equal(host.Position, fired[0].Position);
            // A 0.25 second fade is logged as 250 ms, and every playing id on the host is stopped.
            events.StopAllOnObject(host, 0.25f, AkCurveInterpolation.AkCurveInterpolation_Linear);
            Assert.Empty(AkSoundEngine.PlayingIds);
            Assert.Contains("stopped over 250 ms", scene.Engine.ToString());

            // A released handle's engine end must not take its slot again.
            for (int i = 0; i <= 2 * WwiseMoonSettings.MaxControlledEvents; i++)
            {
                events.FireAndForget(footstep, host, this);
                scene.Frames(1);
            }
        }

        [Fact]
        public void DialogueHelpersQueueTheResolvedLineAndLendAnArtificialHost()
        {
            using var scene = new TestScene();
            var host = scene.Add<SoundHost>("Speaker");
            var greeting = Ref<DialogueEventReference>(Greeting);

            // The released handle closes the sequence it was told not to leave open.
            scene.Hub.Events.Fire(greeting, host, this, (3u, 4u, 5u, 6u), leaveSeqOpen: false);
            Assert.Empty(AkSoundEngine.OpenSequences);
            scene.Frames(1);
            Assert.Contains($"plays nodes {Node("Dialogue_Greeting", 3, 4, 5, 6)}", scene.Engine.ToString());

            var fired = new List<WwiseEventSystem.FiredEvent>();
            scene.Hub.Events.Fired.Connect(fired.Add);
            // The first artificial host takes the first id of the range, so the range start itself
            // is expected to be registered.
            var artificial = WwiseMoonSettings.ArtificialSoundHostIdRange;
            // Posting at a position with no host borrows an artificial host placed there and opens
            // the sequence on it.
            scene.Hub.Objects.FireAndForget("Line", greeting, new Vector3(7, 0, 0), this, (1u, 2u));
            Assert.True(AkSoundEngine.IsGameObjectRegistered(artificial));
            Assert.Contains($"DynamicSequenceOpen on {artificial}", scene.Engine.ToString());
            Assert.Contains($"[{Node("Dialogue_Greeting", 1, 2)}]", scene.Engine.ToString());
            Assert.Equal(new Vector3(7, 0, 0), fired[0].Position);
            // One frame later the line has ended: the borrowed host is unregistered and the
            // sequence is closed.
            scene.Frames(1);
            Assert.False(AkSoundEngine.IsGameObjectRegistered(artificial));
            Assert.Empty(AkSoundEngine.OpenSequences);

            // A line the manifest does not hold fails its post and gives its host back at once.
            var ghost = Ref<DialogueEventReference>(Unknown);
            // The Log helper confines the search to messages written by this post.
            Assert.Contains("has no post id", Log(scene, () => scene.Hub.Objects.FireAndForget("Ghost", ghost, new Vector3(2, 2, 2), this, 1u)));
            Assert.False(AkSoundEngine.IsGameObjectRegistered(artificial));
        }

        [Fact]
        public void LinesBeyondThePositionPoolAreEachPositioned()
        {
            using var scene = new TestScene();
            var greeting = Ref<DialogueEventReference>(Greeting);
            // Runs MaxPositionSyncTasks + 1 lines, each ending before the next. Every line reuses
            // the first artificial id, and its last logged position must carry that line's own x.
            for (int i = 0; i <= WwiseMoonSettings.MaxPositionSyncTasks; i++)
            {
                scene.Hub.Objects.FireAndForget("Line", greeting, new Vector3(i, 0, 0), this, 1u);
                scene.Frames(1);
                // Picks the last SetObjectPosition line in the engine log and trims trailing
                // whitespace before comparing.
                Assert.EndsWith($"SetObjectPosition {WwiseMoonSettings.ArtificialSoundHostIdRange} ({i}, 0, 0)", scene.Engine.ToString().Split('\n').Last(l => l.Contains("SetObjectPosition")).TrimEnd());
            }
        }

        [Fact]
        public void ErrorPathsReportAndRefuse()
        {
            using var scene = new TestScene();
            var host = scene.Add<SoundHost>("Emitter");
            var events = scene.Hub.Events;

            // An unknown guid resolves to 0 once, is reported once, and is looked up again when the guid changes.
            var unknown = Ref<EventReference>(Unknown);
            // Starts at 1 so the assertion proves Post actually returned 0 rather than leaving the
            // value untouched.
            uint posted = 1;
            var log = Log(scene, () => posted = unknown.Post(host.Id, this));
            Assert.Equal(0u, posted);
            Assert.Contains("no short id found", log);
            Assert.Contains("post failed", log);
            // A second lookup must stay silent: the failed result is kept instead of being
            // reported again.
            Assert.DoesNotContain("no short id", Log(scene, () => unknown.GetId(this)));
            // Changing the serialized guid must drop that kept result and resolve the new guid.
            unknown.SerializedGuid = new Guid(Footstep);
            Assert.Equal(Id("Play_Footstep"), unknown.GetId(this));

            var footstep = Ref<EventReference>(Footstep);
            // An empty reference is an argument error, while a null host and pausing a handle that
            // never played are state errors.
            Assert.Throws<ArgumentException>(() => events.AllocateHandle(EventReference.Empty, host));
            Assert.Throws<InvalidOperationException>(() => events.AllocateHandle(footstep, null));
            // This allocation succeeds and keeps its slot even though Pause then throws.
            Assert.Throws<InvalidOperationException>(() => events.AllocateHandle(footstep, host).Pause(this));

            // A handle used after ReleaseHandle must refuse to play, even once another allocation
            // has been made.
            var stale = events.AllocateHandle(footstep, host);
            stale.ReleaseHandle();
            var current = events.AllocateHandle(footstep, host);
            Assert.Throws<InvalidOperationException>(() => stale.Play(this));
            // Sequence elements for an event that is not a sequence are refused before anything plays.
            var notASequence = events.AllocateHandle(Ref<DialogueEventReference>(Footstep), host);
            Assert.Throws<ArgumentException>(() => notASequence.Play(this, new[] { 1u }, null, null, null));
            Assert.Empty(AkSoundEngine.PlayingIds);
            current.Play(this);

            // Three slots are taken above; neither refused allocation took one.
            for (int i = 3; i < WwiseMoonSettings.MaxControlledEvents; i++)
                events.AllocateHandle(footstep, host);
            Assert.Throws<IndexOutOfRangeException>(() => events.AllocateHandle(footstep, host));
        }
    }
}
