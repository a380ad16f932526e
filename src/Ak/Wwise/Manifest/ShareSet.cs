/*
 * Describes one JSON entry, read with Newtonsoft.Json, carrying identifiers, a path, library
 * fields and a read-only list of MediaRef records. Every property is nullable and init-only, so a
 * missing key leaves null rather than failing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest
{
    public record ShareSet
    {
        [JsonProperty(nameof(Id))]
        public string? Id { get; init; }

        [JsonProperty(nameof(Name))]
        public string? Name { get; init; }

        [JsonProperty(nameof(ObjectPath))]
        public string? ObjectPath { get; init; }

        /// <summary>
        /// The JSON key is upper-case "GUID", unlike the other keys, which reuse the property name.
        /// </summary>
        [JsonProperty("GUID")]
        public string? Guid { get; init; }

        [JsonProperty(nameof(LibName))]
        public string? LibName { get; init; }

        [JsonProperty(nameof(LibId))]
        public string? LibId { get; init; }

        /// <summary>
        /// Remains null, not empty, when the JSON has no MediaRefs key.
        /// </summary>
        [JsonProperty(nameof(MediaRefs))]
        public IReadOnlyList<MediaRef>? MediaRefs { get; init; }

        public void Deconstruct(out string? Id, out string? Name, out string? ObjectPath, out string? Guid, out string? LibName, out string? LibId, out IReadOnlyList<MediaRef>? MediaRefs)
        {
            Id = this.Id;
            Name = this.Name;
            ObjectPath = this.ObjectPath;
            Guid = this.Guid;
            LibName = this.LibName;
            LibId = this.LibId;
            MediaRefs = this.MediaRefs;
        }
    }
}
