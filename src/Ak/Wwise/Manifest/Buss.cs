/*
 * Immutable JSON-mapped record with the same identity strings and PluginRefs as AuxBuss, plus a
 * list of AuxBusRef entries. The constructor and Deconstruct keep the order Id, Name, ObjectPath,
 * Guid, PluginRefs, AuxBusRefs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest;

public record Buss
{
    public Buss(string id, string name, string objectPath, string guid, PluginRefs pluginRefs, IReadOnlyList<AuxBusRef> auxBusRefs)
    {
        Id = id;
        Name = name;
        ObjectPath = objectPath;
        Guid = guid;
        PluginRefs = pluginRefs;
        AuxBusRefs = auxBusRefs;
    }

    [JsonProperty("Id")] public string Id { get; init; }
    [JsonProperty("Name")] public string Name { get; init; }
    [JsonProperty("ObjectPath")] public string ObjectPath { get; init; }
    [JsonProperty("GUID")] public string Guid { get; init; }
    [JsonProperty("PluginRefs")] public PluginRefs PluginRefs { get; init; }
    /// <summary>
    /// Record equality compares this list with its own Equals, which is reference equality unless
    /// the list type overrides it, so two Buss values holding separately built but identical lists
    /// compare unequal.
    /// </summary>
    [JsonProperty("AuxBusRefs")] public IReadOnlyList<AuxBusRef> AuxBusRefs { get; init; }

    public void Deconstruct(out string Id, out string Name, out string ObjectPath, out string Guid, out PluginRefs PluginRefs, out IReadOnlyList<AuxBusRef> AuxBusRefs)
    {
        Id = this.Id;
        Name = this.Name;
        ObjectPath = this.ObjectPath;
        Guid = this.Guid;
        PluginRefs = this.PluginRefs;
        AuxBusRefs = this.AuxBusRefs;
    }
}
