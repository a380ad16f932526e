/*
 * Holds five optional path strings read from a JSON object by Newtonsoft.Json under keys matching
 * the property names. Each stays null when its key is absent, and Deconstruct hands all five back
 * as a tuple.
 */
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest
{
    public record RootPaths
    {
        [JsonProperty(nameof(ProjectRoot))]
        public string? ProjectRoot { get; init; }

        [JsonProperty(nameof(SourceFilesRoot))]
        public string? SourceFilesRoot { get; init; }

        [JsonProperty(nameof(SoundBanksRoot))]
        public string? SoundBanksRoot { get; init; }

        [JsonProperty(nameof(ExternalSourcesInputFile))]
        public string? ExternalSourcesInputFile { get; init; }

        [JsonProperty(nameof(ExternalSourcesOutputRoot))]
        public string? ExternalSourcesOutputRoot { get; init; }

        /// <summary>
        /// The out parameters follow declaration order, so positional patterns and tuple
        /// deconstruction depend on this sequence staying fixed.
        /// </summary>
        public void Deconstruct(out string? ProjectRoot, out string? SourceFilesRoot, out string? SoundBanksRoot, out string? ExternalSourcesInputFile, out string? ExternalSourcesOutputRoot)
        {
            ProjectRoot = this.ProjectRoot;
            SourceFilesRoot = this.SourceFilesRoot;
            SoundBanksRoot = this.SoundBanksRoot;
            ExternalSourcesInputFile = this.ExternalSourcesInputFile;
            ExternalSourcesOutputRoot = this.ExternalSourcesOutputRoot;
        }
    }
}
