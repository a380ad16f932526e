/*
 * Parses SoundbanksInfo.json from StreamingAssets into records, checks fields at several depths,
 * serializes it back, and checks that parsing that JSON again from a stream gives identical
 * output.
 */
using System.IO;
using Ak.Wwise.Manifest;
using Xunit;

namespace Moon.Wwise.Tests
{
    [Collection("Wwise")]
    public class ManifestTests
    {
        /// <summary>
        /// The path is computed once from streamingAssetsPath when the class is first used.
        /// </summary>
        static readonly string ManifestPath = Path.Combine(UnityEngine.Application.streamingAssetsPath, "Audio", "GeneratedSoundBanks", "SoundbanksInfo.json");

        [Fact]
        public void SoundbanksInfoRoundTripsThroughTheRecords()
        {
            var parsed = ParsedSoundBanksInfo.FromJson(File.ReadAllText(ManifestPath));

            var main = parsed.SoundBanksInfo.SoundBanks[1];
            Assert.Equal("Main", main.ShortName);
            Assert.Equal(DurationType.Static, main.Events[0].DurationType);
            Assert.Equal(DurationType.Estimated, main.Events[1].DurationType);
            Assert.Equal("{C0000000-0000-4000-8000-000000000001}", main.Events[0].Guid);
            Assert.Equal("3753286132", main.Events[1].ActionSetState[0].Id);
            Assert.Equal("Greeting_Type", main.DialogueEvents[0].Arguments[0].Name);
            Assert.Equal("System", parsed.SoundBanksInfo.SoundBanks[0].Plugins.AudioDevices[0].LibName);

            var json = parsed.ToJson();
            // The enum is expected to serialize as a lowercase string.
            Assert.Contains("\"DurationType\":\"static\"", json);
            Assert.Contains("\"GUID\":\"{C0000000-0000-4000-8000-000000000001}\"", json);
            using var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(json));
            // Comparing against the serialized JSON rather than the file text means the file's own
            // formatting does not have to match.
            Assert.Equal(json, ParsedSoundBanksInfo.FromJson(stream).ToJson());
        }
    }
}
