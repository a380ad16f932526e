/*
 * Immutable record mapped to and from JSON: four identifying strings plus a nested PluginRefs
 * object that Newtonsoft.Json fills through that type's own mapping. The constructor and
 * Deconstruct take and return the fields in one order.
 */
using System;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest;

public record AuxBuss
{
    public AuxBuss(string id, string name, string objectPath, string guid, PluginRefs pluginRefs)
    {
        Id = id;
        Name = name;
        ObjectPath = objectPath;
        Guid = guid;
        PluginRefs = pluginRefs;
    }

    [JsonProperty("Id")] public string Id { get; init; }
    [JsonProperty("Name")] public string Name { get; init; }
    [JsonProperty("ObjectPath")] public string ObjectPath { get; init; }
    [JsonProperty("GUID")] public string Guid { get; init; }
    /// <summary>
    /// Null when the JSON has no "PluginRefs" key.
    /// </summary>
    [JsonProperty("PluginRefs")] public PluginRefs PluginRefs { get; init; }

    public void Deconstruct(out string Id, out string Name, out string ObjectPath, out string Guid, out PluginRefs PluginRefs)
    {
        Id = this.Id;
        Name = this.Name;
        ObjectPath = this.ObjectPath;
        Guid = this.Guid;
        PluginRefs = this.PluginRefs;
    }
}
