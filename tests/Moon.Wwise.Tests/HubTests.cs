using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Moon.Wwise.Tests
{
    [Collection("Wwise")]
    public class HubTests
    {
        [Fact]
        public void BootstrapStartsTheHubAndItsDefaultListenerAndShutsDown()
        {
            ulong listenerId;
            using (var scene = new TestScene())
            {
                scene.Frames(2);
                Assert.True(AkSoundEngine.IsInitialized());
                Assert.True(scene.Hub.IsInitialized);
                listenerId = scene.Hub.DefaultDevSoundHost.Id;
                Assert.Contains(listenerId, AkSoundEngine.DefaultListeners);
            }
            Assert.False(AkSoundEngine.IsInitialized());
        }

        [Fact]
        public void BanksOfTheFolderLoadOnceTheEngineRunsThenByName()
        {
            var log = new StringWriter();
            Debug.Output = log;
            try
            {
                using var scene = new TestScene();
                scene.Frames(1);
                Assert.Equal(new[] { "Init", "Main" }, AkSoundEngine.LoadedBanks.OrderBy(b => b));
                var engine = scene.Engine.ToString();
                Assert.True(engine.IndexOf("LoadBank Init") < engine.IndexOf("LoadBank Main"));

                scene.Hub.SoundBanks.Unload("Main");
                scene.Hub.SoundBanks.Load("Missing");
                scene.Hub.SoundBanks.Unload("Missing");
                Assert.Equal(new[] { "Init" }, AkSoundEngine.LoadedBanks);
                Assert.Contains("Missing: AK_FileNotFound", log.ToString());
                Assert.Contains("Missing: AK_IDNotFound", log.ToString());
            }
            finally
            {
                Debug.Output = System.Console.Out;
            }
        }

        [Fact]
        public void ReloadPacksAndBanksLoadsWhatIsOnDiskNow()
        {
            var assets = Application.streamingAssetsPath;
            var root = Directory.CreateTempSubdirectory().FullName;
            var folder = Directory.CreateDirectory(Path.Combine(root, "Audio", "GeneratedSoundBanks")).FullName;
            foreach (var file in Directory.GetFiles(Path.Combine(assets, "Audio", "GeneratedSoundBanks")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            Application.streamingAssetsPath = root;
            try
            {
                using var scene = new TestScene();
                scene.Frames(1);
                File.Delete(Path.Combine(folder, "Main.bnk"));
                File.WriteAllText(Path.Combine(folder, "Streamed.pck"), "");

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
    }
}
