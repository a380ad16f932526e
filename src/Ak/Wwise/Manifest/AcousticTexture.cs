/*
 * Maps one acoustic texture entry of a JSON manifest through Newtonsoft.Json, keeping the id and
 * GUID as raw strings, and lets callers take it apart positionally.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest
{
    public record AcousticTexture
    {
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("ObjectPath")]
        public string ObjectPath { get; set; }

        [JsonProperty("GUID")]
        public string Guid { get; set; }

        [JsonProperty("Properties")]
        public IReadOnlyList<Property> Properties { get; set; }

        /// <summary>
        /// Enables positional deconstruction such as var (id, name, path, guid, props) = texture;
        /// Properties comes out as the same list reference, not a copy.
        /// </summary>
        public void Deconstruct(out string Id, out string Name, out string ObjectPath, out string Guid, out IReadOnlyList<Property> Properties)
        {
            Id = this.Id;
            Name = this.Name;
            ObjectPath = this.ObjectPath;
            Guid = this.Guid;
            Properties = this.Properties;
        }
    }
}
