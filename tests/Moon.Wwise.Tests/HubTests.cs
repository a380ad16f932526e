using System.Linq;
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
    }
}
