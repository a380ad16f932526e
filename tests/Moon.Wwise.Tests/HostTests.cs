/*
 * Checks sound hosts across their lifetime in a TestScene. Enabled hosts register and post their
 * start events; disabled hosts stop with a fade and unregister. Hosts forward RTPC, switch,
 * obstruction, scaling and room settings, listeners re-register, and hosts of a dynamic
 * multi-point share one emitter. Hosts are created by scene.Add with a callback that sets their
 * fields before they start, and effects are read back through AkSoundEngine query helpers or by
 * counting engine-log lines. SoundHostReference goes invalid whenever its host's registration ends
 * or is renewed.
 */
using System;
using System.IO;
using System.Linq;
using AK.Wwise;
using Moon.Wwise.MoonWwiseTypes;
using UnityEngine;
using Xunit;

namespace Moon.Wwise.Tests
{
    [Collection("Wwise")]
    public class HostTests
    {
        /// <summary>
        /// Engine short ids written as literals. FootstepId is the id DataTests expects the
        /// manifest to give Play_Footstep; the others are compared against what the engine reports
        /// for the speed RTPC and the surface switch.
        /// </summary>
        const uint FootstepId = 1602358412, SpeedId = 1062779386, SurfaceId = 1834394558, StoneId = 1216965916;

        /// <summary>A reference as Unity deserializes it from the scene.</summary>
        static T Ref<T>(string guid) where T : MediaItemReference, new()
        {
            var reference = new T { SerializedGuid = Guid.Parse(guid) };
            reference.OnAfterDeserialize();
            return reference;
        }

        /// <summary>
        /// Counts engine-log lines naming a call, so a test can tell whether a repeated setter
        /// reached the engine once or twice.
        /// </summary>
        static int Lines(TestScene scene, string call) => scene.Engine.ToString().Split('\n').Count(l => l.Contains(call));

        [Fact]
        public void EnabledHostRegistersAndPostsItsStartEventsDisabledHostStopsWithItsFadeAndGoesStale()
        {
            using var scene = new TestScene();
            // The callback fills StartEvents and the fade before the host starts, so the start
            // event has already been posted when the assertions below run.
            var host = scene.Add<SoundHost>("Emitter", new Vector3(1, 0, 0), h =>
            {
                h.StartEvents = new[] { Ref<EventReference>("{C0000000-0000-4000-8000-000000000001}") };
                h.StopFadeTime = 0.25f;
            });
            var reference = new SoundHostReference(host);

            Assert.True(AkSoundEngine.IsGameObjectRegistered(host.Id));
            var playing = Assert.Single(AkSoundEngine.PlayingIds);
            Assert.Equal((FootstepId, host.Id), (AkSoundEngine.GetEventIDFromPlayingID(playing), AkSoundEngine.GetGameObjectFromPlayingID(playing)));
            Assert.True(reference.IsValid);
            Assert.Contains(host, scene.Hub.Objects.ActiveHosts);

            // Disabling stops the start event with the 0.25 s fade, logged as 250 ms with its
            // playing id, then unregisters the host and invalidates the reference.
            host.enabled = false;
            Assert.Contains($"stopped over 250 ms (playing id {playing})", scene.Engine.ToString());
            Assert.False(AkSoundEngine.IsGameObjectRegistered(host.Id));
            Assert.False(reference.IsValid);
            Assert.DoesNotContain(host, scene.Hub.Objects.ActiveHosts);
        }

        [Fact]
        public void EmptyStartEventsPostNothingAndAnUnsetOneReportsAFailedPost()
        {
            using var scene = new TestScene();
            // Both hosts register. The empty list posts nothing, and the default reference in the
            // second list fails with exactly one error naming the host as context.
            var empty = scene.Add<SoundHost>("Empty", default, h => h.StartEvents = new EventReference[0]);
            var unset = scene.Add<SoundHost>("Unset", default, h => h.StartEvents = new[] { new EventReference() });

            Assert.True(AkSoundEngine.IsGameObjectRegistered(empty.Id) && AkSoundEngine.IsGameObjectRegistered(unset.Id));
            Assert.Empty(AkSoundEngine.PlayingIds);
            Assert.Equal("[Error] [Wwise] EventReference: post failed (context: Unset)", Assert.Single(scene.Log.ToString().Split('\n'), l => l.StartsWith("[Error]")).TrimEnd());
        }

        [Fact]
        public void SettersReachTheEngineAndARoomAwareHostFollowsItsRoomEachFrame()
        {
            using var scene = new TestScene();
            // UseSpatialRoomReverb is what puts the host in the RoomSyncManager set checked below.
            var host = scene.Add<SoundHost>("Host", default, h => h.UseSpatialRoomReverb = true);
            var speed = Ref<RtpcReference>("{3B2C6D10-5E11-4F2A-9F3E-1A2B3C4D5E60}");

            host.SetRTPC(speed, 3f, this);
            SoundHost.SetGlobalRTPC(speed, 5f, this);
            host.SetSwitch(new Switch { GroupId = SurfaceId, Id = StoneId });
            // The same obstruction and occlusion sent twice reach the engine once, as the line
            // count below shows.
            host.SetObstructionOcclusion(0.5f, 0.25f);
            host.SetObstructionOcclusion(0.5f, 0.25f);
            host.SetScalingFactor(2f);
            Assert.Equal(3f, AkSoundEngine.GetRTPCValue(SpeedId, host.Id));
            Assert.Equal(5f, AkSoundEngine.GetRTPCValue(SpeedId, scene.Hub.DefaultDevSoundHost.Id));
            Assert.Equal(StoneId, AkSoundEngine.GetSwitch(SurfaceId, host.Id));
            Assert.Equal(1, Lines(scene, "SetObjectObstructionAndOcclusion"));
            // Settings read back as the room, then the two values given to
            // SetObstructionOcclusion, then scaling; the room starts at 0.
            Assert.Equal((0ul, 0.5f, 0.25f, 2f), AkSoundEngine.GetObjectSettings(host.Id));
            // Reset restores a scaling factor of 1.
            host.ResetScalingFactor();
            Assert.Equal(1f, AkSoundEngine.GetObjectSettings(host.Id).Value.scaling);

            Assert.Contains(host, RoomSyncManager.RoomAwareSoundHosts);
            // The room is sent on a frame, not on assignment. Two frames pass but only one
            // SetGameObjectInRoom call appears, so an unchanged room is not resent.
            host.CurrentRoom = 7;
            scene.Frames(2);
            Assert.Equal(7ul, AkSoundEngine.GetObjectSettings(host.Id).Value.room);
            Assert.Equal(1, Lines(scene, "SetGameObjectInRoom"));
            // Disabling also removes the host from the room-aware set.
            host.enabled = false;
            Assert.DoesNotContain(host, RoomSyncManager.RoomAwareSoundHosts);
        }

        [Fact]
        public void ReregisteredListenerIsADefaultListenerAgainUnderANewVersionAtItsOffsetPosition()
        {
            using var scene = new TestScene();
            // The expected position (1, 3, 0) is the sum of the host's (0, 2, 0), Offset (1, 0, 0)
            // and PositionOffset (0, 1, 0).
            var listener = scene.Add<SoundListener>("Ears", new Vector3(0, 2, 0), l => { l.Offset = new Vector3(1, 0, 0); l.PositionOffset = new Vector3(0, 1, 0); });
            var reference = new SoundHostReference(listener);

            // Reregistering gives the listener a new version, so references taken before it go
            // invalid; after a frame it is a default listener again.
            listener.Reregister();
            scene.Frames(1);
            Assert.False(reference.IsValid);
            Assert.Contains(listener.Id, AkSoundEngine.DefaultListeners);
            Assert.Equal(new Vector3(1, 3, 0), AkSoundEngine.GetObjectPosition(listener.Id));
        }

        [Fact]
        public void HostsJoiningOneDynamicMultiPointShareOneEmitterUntilTheLastLeaves()
        {
            using var scene = new TestScene();
            var ambience = Ref<EventReference>("{C0000000-0000-4000-8000-000000000002}");
            // Both torches play the same event, so they join one emitter keyed by that event's id
            // instead of posting their own.
            var a = scene.Add<SoundHost>("TorchA", new Vector3(1, 0, 0), h => { h.AddToDynamicMultiPoint = true; h.StartEvents = new[] { ambience }; });
            var b = scene.Add<SoundHost>("TorchB", new Vector3(2, 0, 0), h => { h.AddToDynamicMultiPoint = true; h.StartEvents = new[] { ambience }; });

            var emitter = MultiPointSyncManager.MultiPointContributors[ambience.GetId(this)];
            var emitterId = emitter.Id;
            // The emitter is parented under the shared dynamic multi-point object, and the single
            // playing id runs on the emitter, not on either torch.
            Assert.Same(MultiPointSyncManager.GetOrCreateDynamicMultiPointParent().transform, emitter.transform.parent);
            Assert.Equal(emitterId, AkSoundEngine.GetGameObjectFromPlayingID(Assert.Single(AkSoundEngine.PlayingIds)));
            // Positions are sent in the order the hosts joined.
            Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(2, 0, 0) }, AkSoundEngine.GetMultiplePositions(emitterId).Value.positions);

            // A host that leaves drops only its own point.
            a.enabled = false;
            Assert.Equal(new[] { new Vector3(2, 0, 0) }, AkSoundEngine.GetMultiplePositions(emitterId).Value.positions);
            b.enabled = false;
            // Unity's overloaded == reports a destroyed object as null. This checks that the last
            // leave destroyed the emitter, which also unregistered it, stopped its event and
            // removed its entry.
            Assert.True(emitter == null);
            Assert.False(AkSoundEngine.IsGameObjectRegistered(emitterId));
            Assert.Empty(AkSoundEngine.PlayingIds);
            Assert.Empty(MultiPointSyncManager.MultiPointContributors);
        }

        [Fact]
        public void PlacedMultiPointSendsItsRootThenItsPointsAsOneArray()
        {
            using var scene = new TestScene();
            // Only the point's transform is used, as one of the multi-point's positions.
            var point = scene.Add<SoundHost>("Point", new Vector3(0, 0, 5)).transform;
            var water = scene.Add<WwiseMultiPointSound>("Water", new Vector3(1, 0, 0), m =>
            {
                // With AddRootPositionAsPoint, the root's (1, 0, 0) comes first and the listed
                // transforms follow, sent in one array with the chosen position type.
                m.AddRootPositionAsPoint = true;
                m.RoomTonePositionType = AkMultiPositionType.MultiPositionType_MultiDirections;
                m.PointTransforms.Add(point);
            });

            var (positions, type) = AkSoundEngine.GetMultiplePositions(water.Id).Value;
            Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(0, 0, 5) }, positions);
            Assert.Equal(AkMultiPositionType.MultiPositionType_MultiDirections, type);
        }
    }
}
