/*
 * Top-level JSON object read with Newtonsoft.Json, exposing its optional SoundBanksInfo section
 * and deconstructing to it.
 */
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest
{
    public record Root
    {
        [JsonProperty(nameof(SoundBanksInfo))]
        public SoundBanksInfo? SoundBanksInfo { get; init; }

        public void Deconstruct(out SoundBanksInfo? SoundBanksInfo)
        {
            SoundBanksInfo = this.SoundBanksInfo;
        }
    }
}
