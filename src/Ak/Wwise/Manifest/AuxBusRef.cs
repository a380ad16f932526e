/*
 * Immutable record mapped to and from JSON by Newtonsoft.Json, with the Guid property stored under
 * the key "GUID"; Deconstruct unpacks all four strings positionally.
 */
using System;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest;

public record AuxBusRef
{
    public AuxBusRef(string id, string name, string objectPath, string guid)
    {
        Id = id;
        Name = name;
        ObjectPath = objectPath;
        Guid = guid;
    }

    [JsonProperty("Id")] public string Id { get; init; }
    [JsonProperty("Name")] public string Name { get; init; }
    [JsonProperty("ObjectPath")] public string ObjectPath { get; init; }
    [JsonProperty("GUID")] public string Guid { get; init; }

    public void Deconstruct(out string Id, out string Name, out string ObjectPath, out string Guid)
    {
        // The this. prefix is required because the out parameters share the property names.
        Id = this.Id;
        Name = this.Name;
        ObjectPath = this.ObjectPath;
        Guid = this.Guid;
    }
}
