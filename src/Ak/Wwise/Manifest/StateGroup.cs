using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest;

/// <summary>
/// A Wwise state group.
/// </summary>
/// <param name="Id">The state group ID.</param>
/// <param name="Name">The state group name.</param>
/// <param name="ObjectPath">The object path.</param>
/// <param name="Guid">The state group GUID.</param>
/// <param name="States">The states in the state group.</param>
public record StateGroup(
    [property: JsonProperty("Id")] string Id,
    [property: JsonProperty("Name")] string Name,
    [property: JsonProperty("ObjectPath")] string ObjectPath,
    [property: JsonProperty("GUID")] string Guid,
    [property: JsonProperty("States")] IReadOnlyList<State> States)
{
}
