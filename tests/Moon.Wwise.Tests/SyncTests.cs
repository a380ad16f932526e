/*
 * Checks the sync processor: positions are sent when hosts move, except for diegetic hosts;
 * quantization and per-frame budgets defer sends to later frames; RTPC values go per host and
 * globally; listeners become default listeners and are routed to speakers; zones track hosts
 * entering, moving and leaving; full buffers log errors. Each test drives a TestScene frame by
 * frame and counts the engine's output lines.
 */
using System;
using System.IO;
using System.Linq;
using Moon.Wwise.MoonWwiseTypes;
using UnityEngine;
using Xunit;

namespace Moon.Wwise.Tests
{
    [Collection("Wwise")]
    public class SyncTests
    {
        /// <summary>
        /// Callers end the pattern with a space after the id, so an id such as 1 does not also
        /// match 12.
        /// </summary>
        static int Count(TestScene scene, string text) => scene.Engine.ToString().Split('\n').Count(line => line.Contains(text));

        [Fact]
        public void PositionIsSentWhenMovedAndNotWhenStill()
        {
            using var scene = new TestScene();
            // TestScene.Add configures the component while its GameObject is inactive, so
            // SyncPosition is set before the component is enabled.
            var host = scene.Add<SoundHost>("Emitter", new Vector3(1, 2, 3), h => h.SyncPosition = true);
            var diegetic = scene.Add<SoundHost>("Voice", new Vector3(4, 0, 0), h => { h.SyncPosition = true; h.IsDiegetic = true; });
            var shot = scene.Hub.Objects.TakeArtificialSoundHost("Shot", new Vector3(7, 0, 0));
            scene.Frames(3);

            Assert.Equal(new Vector3(1, 2, 3), AkSoundEngine.GetObjectPosition(host.Id));
            Assert.Equal(new Vector3(7, 0, 0), AkSoundEngine.GetObjectPosition(shot.Id));
            // A host standing still for three frames is sent once, while the diegetic host on the
            // next line is sent on every frame.
            Assert.Equal(1, Count(scene, $"SetObjectPosition {host.Id} "));
            Assert.Equal(3, Count(scene, $"SetObjectPosition {diegetic.Id} "));

            host.transform.position = new Vector3(5, 0, 0);
            scene.Frames(1);
            Assert.Equal(new Vector3(5, 0, 0), AkSoundEngine.GetObjectPosition(host.Id));
            Assert.Equal(2, Count(scene, $"SetObjectPosition {host.Id} "));

            host.gameObject.SetActive(false);
            // With the emitter deactivated, defragmenting is expected to leave three active
            // position syncs.
            scene.Hub.Syncs.DefragmentPositionTasks();
            Assert.Equal(3, scene.Hub.Syncs.ActivePositionSyncs);
        }

        [Fact]
        public void PositionsHeldBackByQuantizationOrBudgetAreSentLater()
        {
            using var scene = new TestScene();
            var host = scene.Add<SoundHost>("Emitter", new Vector3(1, 0, 0));
            // Fixes the frame parity so that an interval of 2 holds the first send back for
            // exactly one frame and lets the next frame send it.
            if (Time.frameCount % 2 == 0)
                scene.Frames(1);
            scene.Hub.Syncs.RegisterPositionSync(host, 2);
            scene.Frames(1);
            Assert.Null(AkSoundEngine.GetObjectPosition(host.Id));
            scene.Frames(1);
            Assert.Equal(new Vector3(1, 0, 0), AkSoundEngine.GetObjectPosition(host.Id));

            var other = scene.Add<SoundHost>("Other", new Vector3(2, 0, 0), h => h.SyncPosition = true);
            // A budget of 0 holds every position back for that frame; the finally block puts 256
            // back even if the frame throws.
            Services.PerformanceManager.PositionsPerFrame = 0;
            try { scene.Frames(1); }
            finally { Services.PerformanceManager.PositionsPerFrame = 256; }
            Assert.Null(AkSoundEngine.GetObjectPosition(other.Id));
            scene.Frames(1);
            Assert.Equal(new Vector3(2, 0, 0), AkSoundEngine.GetObjectPosition(other.Id));
        }

        [Fact]
        public void RtpcSyncSendsChangedValuesPerHostAndGlobally()
        {
            using var scene = new TestScene();
            var speed = new RtpcReference { SerializedGuid = Guid.Parse("{3B2C6D10-5E11-4F2A-9F3E-1A2B3C4D5E60}") };
            // The test expects the GUID above to resolve to this name's ID.
            var id = AkSoundEngine.GetIDFromString("Player_Speed");
            float value = 0;
            var host = scene.Add<SoundHost>("Car");
            scene.Hub.Syncs.RegisterRTPCSync(speed, () => value, host);
            // Without a host the value goes globally, read back with object id 0, and doubles the
            // same variable.
            scene.Hub.Syncs.RegisterRTPCSync(speed, () => value * 2);
            scene.Frames(2);
            Assert.Equal((0f, 0f), (AkSoundEngine.GetRTPCValue(id, host.Id), AkSoundEngine.GetRTPCValue(id, 0)));
            // Two frames with unchanged zeros give one send per registration, so values that do
            // not change are not sent again.
            Assert.Equal(2, Count(scene, "SetRTPCValue Player_Speed"));

            value = 3;
            // With no RTPC budget, the changed value is held back until the next frame.
            Services.PerformanceManager.RtpcsPerFrame = 0;
            try { scene.Frames(1); }
            finally { Services.PerformanceManager.RtpcsPerFrame = 256; }
            Assert.Equal(0f, AkSoundEngine.GetRTPCValue(id, host.Id));
            scene.Frames(1);
            Assert.Equal((3f, 6f), (AkSoundEngine.GetRTPCValue(id, host.Id), AkSoundEngine.GetRTPCValue(id, 0)));
        }

        [Fact]
        public void ListenersBecomeDefaultListenersAndSpeakersAreRouted()
        {
            using var scene = new TestScene();
            var listener = scene.Add<SoundListener>("Ears");
            scene.Frames(1);
            Assert.Contains(listener.Id, AkSoundEngine.DefaultListeners);
            listener.gameObject.SetActive(false);
            scene.Frames(1);
            Assert.DoesNotContain(listener.Id, AkSoundEngine.DefaultListeners);

            var speaker = scene.Add<SoundListener>("Pad", default, l => l.SpeakerType = SpeakerType.Controller);
            scene.Frames(3);
            // A Controller speaker is expected on output channel 1 and is still a default
            // listener.
            Assert.Equal(1, AkSoundEngine.GetListenerOutputChannel(speaker.Id));
            Assert.Contains(speaker.Id, AkSoundEngine.DefaultListeners);
            Assert.Equal(1, Count(scene, $"SetListenerOutputChannel {speaker.Id} "));
            // Over three frames the channel is set only once; resetting the tracking forces one
            // more send.
            SoundListener.ResetTracking();
            scene.Frames(1);
            Assert.Equal(2, Count(scene, $"SetListenerOutputChannel {speaker.Id} "));
        }

        [Fact]
        public void ZonesSeeHostsEnterUpdateAndExit()
        {
            using var scene = new TestScene();
            // A box 4 wide at x=10 spans 8 to 12, so the host at (10,0,1) is inside and Inside
            // maps it to its offset (0,0,1).
            var room = scene.Add<BoxEmitterZone>("Room", new Vector3(10, 0, 0), z => z.Size = new Vector3(4, 4, 4));
            var hall = scene.Add<BoxListenerZone>("Hall", new Vector3(-10, 0, 0), z => z.Size = new Vector3(4, 4, 4));
            var host = scene.Add<SoundHost>("Emitter", new Vector3(10, 0, 1), h => h.SyncPosition = true);
            var radio = scene.Add<SoundHost>("Radio", new Vector3(-10, 0, 0), h => h.SyncPosition = true);
            var listener = scene.Add<SoundListener>("Ears", new Vector3(-10, 1, 0));
            scene.Frames(1);
            Assert.Equal(new Vector3(0, 0, 1), Assert.Single(room.Inside, e => ReferenceEquals(e.Key, host)).Value);
            // The hall holds the listener at offset (0,1,0) from its centre.
            Assert.Equal(new Vector3(0, 1, 0), Assert.Single(hall.Inside).Value);

            host.transform.position = new Vector3(11, 0, 0);
            scene.Frames(2);
            // Moving to x=11 updates the stored offset to (1,0,0).
            Assert.Equal(new Vector3(1, 0, 0), room.Inside[host]);
            // The radio stands still inside the updated listener zone, so it is sent every frame.
            Assert.Equal(3, Count(scene, $"SetObjectPosition {radio.Id} "));
            Assert.Equal(2, Count(scene, $"SetObjectPosition {host.Id} "));

            // Resetting the listener's tracking empties the hall at once; the next frame puts the
            // listener back.
            scene.Hub.Syncs.ResetListenerTracking(listener);
            Assert.Empty(hall.Inside);
            scene.Frames(1);
            Assert.Single(hall.Inside);
            listener.gameObject.SetActive(false);
            // The listener is deactivated and the host moves to x=20, outside the room, so both
            // zones are expected to empty on the next frame.
            host.transform.position = new Vector3(20, 0, 0);
            scene.Frames(1);
            Assert.Empty(hall.Inside);
            Assert.DoesNotContain(host, room.Inside.Keys);

            host.transform.position = new Vector3(10, 0, 0);
            scene.Frames(1);
            Assert.Contains(host, room.Inside.Keys);
            // Disabling the zone is expected to clear its Inside.
            room.enabled = false;
            scene.Frames(1);
            Assert.Empty(room.Inside);
        }

        [Fact]
        public void FullBuffersAndAMissingZoneProcessorLogTheirErrors()
        {
            // The four static limits are saved as a tuple and restored in the finally block.
            var limits = (WwiseMoonSettings.MaxPositionSyncTasks, WwiseMoonSettings.MaxRtpcSyncTasks, WwiseMoonSettings.MaxListenerZoneTasks, WwiseMoonSettings.MaxEmitterZoneTasks);
            WwiseMoonSettings.MaxPositionSyncTasks = 1;
            // These limits are expected to fill every task buffer, so each registration that
            // follows logs a full-buffer error.
            WwiseMoonSettings.MaxRtpcSyncTasks = WwiseMoonSettings.MaxListenerZoneTasks = WwiseMoonSettings.MaxEmitterZoneTasks = 0;
            try
            {
                using var scene = new TestScene();
                scene.Add<SoundHost>("Emitter", default, h => h.SyncPosition = true);
                scene.Add<BoxEmitterZone>("Room");
                scene.Add<BoxListenerZone>("Hall");
                scene.Hub.Syncs.RegisterRTPCSync(new RtpcReference(), () => 1);
                // A freshly built processor is expected to log that a zone was registered without
                // its zone processor.
                new WwiseSyncProcessor().RegisterEmitterZoneSync(null);
                new WwiseSyncProcessor().RegisterListenerZoneSync(null);
                // Each message must appear with the error level and the Wwise prefix.
                foreach (var error in new[] { "Position Tasks buffer is full", "RTPC Tasks buffer is full", "Emitter Zone Tasks buffer is full",
                    "Listener Zone Tasks buffer is full", "Tried registering a Emitter Zone without", "Tried registering a Listener Zone without" })
                    Assert.Contains("[Error] [Wwise] " + error, scene.Log.ToString());
            }
            finally
            {
                (WwiseMoonSettings.MaxPositionSyncTasks, WwiseMoonSettings.MaxRtpcSyncTasks, WwiseMoonSettings.MaxListenerZoneTasks, WwiseMoonSettings.MaxEmitterZoneTasks) = limits;
            }
        }
    }
}
