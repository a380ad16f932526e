using System;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest;

/// <summary>
/// A Wwise switch.
/// </summary>
/// <param name="Id">The switch ID.</param>
/// <param name="Name">The switch name.</param>
/// <param name="ObjectPath">The object path.</param>
/// <param name="Guid">The switch GUID.</param>
public record Switch(
    [property: JsonProperty("Id")] string Id,
    [property: JsonProperty("Name")] string Name,
    [property: JsonProperty("ObjectPath")] string ObjectPath,
    [property: JsonProperty("GUID")] string Guid)
{
}
