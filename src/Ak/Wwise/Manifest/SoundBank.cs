/*
 * Holds one sound bank entry read from a JSON manifest with Newtonsoft.Json, binding each JSON key
 * to a property through its JsonProperty name. Scalar fields stay strings, while contents such as
 * media, events and busses arrive as nested lists. Deconstruct lets callers unpack all nineteen
 * values positionally.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest;

public record SoundBank
{
    [JsonProperty("Id")]
    public string Id { get; set; }

    [JsonProperty("Type")]
    public string Type { get; set; }

    /// <summary>
    /// The JSON key is upper-case "GUID"; the value stays a string and is not parsed into a
    /// System.Guid.
    /// </summary>
    [JsonProperty("GUID")]
    public string Guid { get; set; }

    [JsonProperty("Language")]
    public string Language { get; set; }

    [JsonProperty("Hash")]
    public string Hash { get; set; }

    [JsonProperty("ObjectPath")]
    public string ObjectPath { get; set; }

    [JsonProperty("ShortName")]
    public string ShortName { get; set; }

    [JsonProperty("Path")]
    public string Path { get; set; }

    /// <summary>
    /// A list whose key is absent from the JSON stays null rather than empty, so readers must check
    /// before iterating.
    /// </summary>
    [JsonProperty("Media")]
    public IReadOnlyList<Medium> Media { get; set; }

    /// <summary>
    /// Unlike its neighbours, Plugins is a single object, not a list.
    /// </summary>
    [JsonProperty("Plugins")]
    public Plugins Plugins { get; set; }

    [JsonProperty("Events")]
    public IReadOnlyList<IncludedEvent> Events { get; set; }

    [JsonProperty("DialogueEvents")]
    public IReadOnlyList<DialogueEvent> DialogueEvents { get; set; }

    [JsonProperty("GameParameters")]
    public IReadOnlyList<GameParameter> GameParameters { get; set; }

    [JsonProperty("SwitchGroups")]
    public IReadOnlyList<SwitchGroup> SwitchGroups { get; set; }

    [JsonProperty("Busses")]
    public IReadOnlyList<Buss> Busses { get; set; }

    [JsonProperty("AuxBusses")]
    public IReadOnlyList<AuxBuss> AuxBusses { get; set; }

    [JsonProperty("StateGroups")]
    public IReadOnlyList<StateGroup> StateGroups { get; set; }

    [JsonProperty("AcousticTextures")]
    public IReadOnlyList<AcousticTexture> AcousticTextures { get; set; }

    [JsonProperty("Triggers")]
    public IReadOnlyList<Trigger> Triggers { get; set; }

    /// <summary>
    /// Record equality compares these list properties by reference, so two banks parsed from
    /// identical JSON are not equal. This hand-written Deconstruct lets callers write var (id,
    /// type, ...) = bank; its parameter order fixes the positions. It hands out the same list
    /// references the record holds.
    /// </summary>
    public void Deconstruct(out string Id, out string Type, out string Guid, out string Language, out string Hash, out string ObjectPath, out string ShortName, out string Path, out IReadOnlyList<Medium> Media, out Plugins Plugins, out IReadOnlyList<IncludedEvent> Events, out IReadOnlyList<DialogueEvent> DialogueEvents, out IReadOnlyList<GameParameter> GameParameters, out IReadOnlyList<SwitchGroup> SwitchGroups, out IReadOnlyList<Buss> Busses, out IReadOnlyList<AuxBuss> AuxBusses, out IReadOnlyList<StateGroup> StateGroups, out IReadOnlyList<AcousticTexture> AcousticTextures, out IReadOnlyList<Trigger> Triggers)
    {
        Id = this.Id;
        Type = this.Type;
        Guid = this.Guid;
        Language = this.Language;
        Hash = this.Hash;
        ObjectPath = this.ObjectPath;
        ShortName = this.ShortName;
        Path = this.Path;
        Media = this.Media;
        Plugins = this.Plugins;
        Events = this.Events;
        DialogueEvents = this.DialogueEvents;
        GameParameters = this.GameParameters;
        SwitchGroups = this.SwitchGroups;
        Busses = this.Busses;
        AuxBusses = this.AuxBusses;
        StateGroups = this.StateGroups;
        AcousticTextures = this.AcousticTextures;
        Triggers = this.Triggers;
    }
}
