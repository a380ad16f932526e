using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest;

/// <summary>
/// A Wwise switch container.
/// </summary>
/// <param name="SwitchValue">The switch value.</param>
/// <param name="MediaRefs">Media references.</param>
/// <param name="Children">The children.</param>
/// <param name="PluginRefs">Plugin references on the container.</param>
public record SwitchContainer(
    [property: JsonProperty("SwitchValue")] SwitchValue SwitchValue,
    [property: JsonProperty("MediaRefs")] IReadOnlyList<MediaRef> MediaRefs,
    [property: JsonProperty("Children")] IReadOnlyList<Child> Children,
    [property: JsonProperty("PluginRefs")] PluginRefs PluginRefs)
{
}
