/*
 * Declares manifest records that Newtonsoft.Json fills by matching each JSON key to the name in a
 * property's JsonProperty attribute. Each record's Deconstruct returns its properties in
 * declaration order, so a caller can unpack one by position, for example var (id, language,
 * streaming, location, shortName, cachePath, path) = medium. Being records, they compare by value,
 * field by field.
 */
using System;
using Newtonsoft.Json;

using System.Collections.Generic;

namespace Ak.Wwise.Manifest
{
    /// <summary>
    /// A JSON key missing from the input leaves the matching property null, because no property
    /// here has an initializer.
    /// </summary>
    public record MediaRef : IEquatable<MediaRef>
    {
        // Properties
        [JsonProperty("Id")]
        public string Id { get; set; }

        // Methods
        public void Deconstruct(out string Id)
        {
            Id = this.Id;
        }
    }

    public record Medium : IEquatable<Medium>
    {
        // Properties
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("Language")]
        public string Language { get; set; }

        [JsonProperty("Streaming")]
        public string Streaming { get; set; }

        [JsonProperty("Location")]
        public string Location { get; set; }

        [JsonProperty("ShortName")]
        public string ShortName { get; set; }

        [JsonProperty("CachePath")]
        public string CachePath { get; set; }

        [JsonProperty("Path")]
        public string Path { get; set; }

        // Methods
        public void Deconstruct(out string Id, out string Language, out string Streaming, out string Location, out string ShortName, out string CachePath, out string Path)
        {
            // Every output is a string, so the compiler cannot catch a reordering here. Keep this
            // order in step with callers that deconstruct by position.
            Id = this.Id;
            Language = this.Language;
            Streaming = this.Streaming;
            Location = this.Location;
            ShortName = this.ShortName;
            CachePath = this.CachePath;
            Path = this.Path;
        }
    }

    /// <summary>
    /// Record equality compares the two list properties by reference. Two PluginRefs holding equal
    /// but separate lists are therefore not equal.
    /// </summary>
    public record PluginRefs : IEquatable<PluginRefs>
    {
        // Properties
        [JsonProperty("Custom")]
        public IReadOnlyList<Custom> Custom { get; set; }

        [JsonProperty("ShareSets")]
        public IReadOnlyList<ShareSet> ShareSets { get; set; }

        // Methods
        public void Deconstruct(out IReadOnlyList<Custom> Custom, out IReadOnlyList<ShareSet> ShareSets)
        {
            Custom = this.Custom;
            ShareSets = this.ShareSets;
        }
    }

    public record Plugins : IEquatable<Plugins>
    {
        // Properties
        [JsonProperty("Custom")]
        public IReadOnlyList<Custom> Custom { get; set; }

        [JsonProperty("ShareSets")]
        public IReadOnlyList<ShareSet> ShareSets { get; set; }

        /// <summary>
        /// AudioDevices is the only list that Plugins adds beyond the two it shares with
        /// PluginRefs.
        /// </summary>
        [JsonProperty("AudioDevices")]
        public IReadOnlyList<AudioDevice> AudioDevices { get; set; }

        // Methods
        public void Deconstruct(out IReadOnlyList<Custom> Custom, out IReadOnlyList<ShareSet> ShareSets, out IReadOnlyList<AudioDevice> AudioDevices)
        {
            Custom = this.Custom;
            ShareSets = this.ShareSets;
            AudioDevices = this.AudioDevices;
        }
    }

    public record Property : IEquatable<Property>
    {
        // Properties
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Type")]
        public string Type { get; set; }

        /// <summary>
        /// Value stays a string whatever Type says, and nothing in these records converts it.
        /// </summary>
        [JsonProperty("Value")]
        public string Value { get; set; }

        // Methods
        public void Deconstruct(out string Name, out string Type, out string Value)
        {
            Name = this.Name;
            Type = this.Type;
            Value = this.Value;
        }
    }
}
