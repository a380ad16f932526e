/*
 * Checks that the bootstrap brings the sound engine and hub up and down, that banks in the
 * StreamingAssets folder load in order and can be unloaded, loaded or reloaded from disk, and that
 * fired events leave debug markers only while debug drawing is on. Each test builds a TestScene,
 * runs frames so the hub can act, then asserts on AkSoundEngine's static state and the captured
 * Engine and Log text.
 */
using System.IO;
using System.Linq;
using Moon.Wwise.MoonWwiseTypes;
using UnityEngine;
using Xunit;

namespace Moon.Wwise.Tests
{
    /// <summary>
    /// The shared collection keeps these tests from running alongside others that change the same
    /// statics: the engine, the streaming assets path and Wwise.DebugDraw.
    /// </summary>
    [Collection("Wwise")]
    public class HubTests
    {
        [Fact]
        public void BootstrapStartsTheHubAndItsDefaultListenerAndShutsDown()
        {
            ulong listenerId;
            using (var scene = new TestScene())
            {
                // The asserts expect the engine, the hub and the default listener to be up after
                // two frames.
                scene.Frames(2);
                Assert.True(AkSoundEngine.IsInitialized());
                Assert.True(scene.Hub.IsInitialized);
                listenerId = scene.Hub.DefaultDevSoundHost.Id;
                Assert.Contains(listenerId, AkSoundEngine.DefaultListeners);
            }
            // Dispose destroys the bootstrap, and the engine is expected to be shut down at that
            // point.
            Assert.False(AkSoundEngine.IsInitialized());
        }

        [Fact]
        public void BanksOfTheFolderLoadOnceTheEngineRunsThenByName()
        {
            using var scene = new TestScene();
            scene.Frames(1);
            // Sorting makes this check independent of load order; the order itself is checked
            // through the engine's output on the next lines, where Init must be logged before
            // Main.
            Assert.Equal(new[] { "Init", "Main" }, AkSoundEngine.LoadedBanks.OrderBy(b => b));
            var engine = scene.Engine.ToString();
            Assert.True(engine.IndexOf("LoadBank Init") < engine.IndexOf("LoadBank Main"));

            scene.Hub.SoundBanks.Unload("Main");
            // A bank that is not on disk is expected to log AK_FileNotFound on load and
            // AK_IDNotFound on unload, leaving only Init loaded.
            scene.Hub.SoundBanks.Load("Missing");
            scene.Hub.SoundBanks.Unload("Missing");
            Assert.Equal(new[] { "Init" }, AkSoundEngine.LoadedBanks);
            Assert.Contains("Missing: AK_FileNotFound", scene.Log.ToString());
            Assert.Contains("Missing: AK_IDNotFound", scene.Log.ToString());
        }

        [Fact]
        public void ReloadPacksAndBanksLoadsWhatIsOnDiskNow()
        {
            // The real path is kept so the finally block can restore it for later tests.
            var assets = Application.streamingAssetsPath;
            // The banks are copied to a temporary folder so that deleting Main.bnk and adding a
            // package do not touch the shared assets.
            var root = Directory.CreateTempSubdirectory().FullName;
            var folder = Directory.CreateDirectory(Path.Combine(root, "Audio", "GeneratedSoundBanks")).FullName;
            foreach (var file in Directory.GetFiles(Path.Combine(assets, "Audio", "GeneratedSoundBanks")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            // Redirected before the scene is built, so the bootstrap loads from the copy.
            Application.streamingAssetsPath = root;
            try
            {
                using var scene = new TestScene();
                scene.Frames(1);
                File.Delete(Path.Combine(folder, "Main.bnk"));
                File.WriteAllText(Path.Combine(folder, "Streamed.pck"), "");

                // The reload is expected to unload Main, which is gone from disk, and to load the
                // new empty package.
                scene.Hub.SoundBanks.ReloadPacksAndBanks();
                Assert.Equal(new[] { "Init" }, AkSoundEngine.LoadedBanks);
                Assert.Equal(new[] { "Streamed.pck" }, AkSoundEngine.LoadedPackages);
                Assert.Contains("UnloadBank Main", scene.Engine.ToString());
            }
            finally
            {
                Application.streamingAssetsPath = assets;
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void FiredEventsAreDrawnOnlyWhileDebugDrawIsOn()
        {
            using var scene = new TestScene();
            scene.Frames(1);
            // The same GUID is asserted as the first Main event in the manifest test.
            var footstep = new EventReference { SerializedGuid = new System.Guid("C0000000-0000-4000-8000-000000000001") };
            footstep.OnAfterDeserialize();
            var host = scene.Hub.DefaultDevSoundHost;
            var markers = KineticDrawingSystem.Instance.Markers;
            var before = markers.Count;
            // With DebugDraw off, firing must not add a marker.
            scene.Hub.Events.FireAndForget(footstep, host, this);
            Assert.Equal(before, markers.Count);
            Wwise.DebugDraw = true;
            try
            {
                Assert.NotEqual(0u, scene.Hub.Events.FireAndForget(footstep, host, this));
                Assert.Equal(before + 1, markers.Count);
                // markers[^1] is the marker added last, expected at the host's position.
                Assert.Equal(host.Position, markers[^1].position);
            }
            finally
            {
                Wwise.DebugDraw = false;
            }
        }
    }
}
