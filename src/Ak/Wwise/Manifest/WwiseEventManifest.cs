/*
 * Declares immutable records that Newtonsoft.Json fills from JSON, with each property bound to an
 * explicit key through JsonProperty. IncludedEvent nests lists of other records, while
 * GameParameterRef carries only an Id.
 */
using System;
using System.Collections.Generic;
using Ak.Wwise.Manifest;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest;

/// <summary>
/// MaxAttenuation, DurationMin and DurationMax are held as strings, so callers must parse them. The
/// JSON key GUID fills the Guid property.
/// </summary>
public record IncludedEvent(
    [property: JsonProperty("Id")] string Id,
    [property: JsonProperty("Name")] string Name,
    [property: JsonProperty("ObjectPath")] string ObjectPath,
    [property: JsonProperty("GUID")] string Guid,
    [property: JsonProperty("MaxAttenuation")] string MaxAttenuation,
    [property: JsonProperty("DurationType")] DurationType DurationType,
    [property: JsonProperty("DurationMin")] string DurationMin,
    [property: JsonProperty("DurationMax")] string DurationMax,
    [property: JsonProperty("MediaRefs")] IReadOnlyList<MediaRef> MediaRefs,
    [property: JsonProperty("SwitchContainers")] IReadOnlyList<SwitchContainer> SwitchContainers,
    [property: JsonProperty("AuxBusRefs")] IReadOnlyList<AuxBusRef> AuxBusRefs,
    [property: JsonProperty("ActionSetState")] IReadOnlyList<ActionSetState> ActionSetState,
    [property: JsonProperty("PluginRefs")] PluginRefs PluginRefs);

public record GameParameter(
    [property: JsonProperty("Id")] string Id,
    [property: JsonProperty("Name")] string Name,
    [property: JsonProperty("ObjectPath")] string ObjectPath,
    [property: JsonProperty("GUID")] string Guid);

/// <summary>
/// Only the Id key is bound here, so any other keys in the JSON object are not kept.
/// </summary>
public record GameParameterRef(
    [property: JsonProperty("Id")] string Id);
