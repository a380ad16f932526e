/*
 * Immutable records mapping the entries of a JSON manifest, with each property bound to its JSON
 * key through Newtonsoft.Json's JsonProperty attribute. Child nests itself to form a tree. Records
 * compare by value, but their list fields compare by reference, not by content.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ak.Wwise.Manifest
{
	/// <summary>
	/// Children holds nodes of this same shape, so walking the whole tree needs recursion or an
	/// explicit stack.
	/// </summary>
	public record Child(
		[property: JsonProperty("SwitchValue")] SwitchValue SwitchValue,
		[property: JsonProperty("PluginRefs")] PluginRefs PluginRefs,
		[property: JsonProperty("MediaRefs")] IReadOnlyList<MediaRef> MediaRefs,
		[property: JsonProperty("Children")] IReadOnlyList<Child> Children) : IEquatable<Child>;

	public record Custom(
		[property: JsonProperty("Id")] string Id,
		[property: JsonProperty("Name")] string Name,
		[property: JsonProperty("ObjectPath")] string ObjectPath,
		[property: JsonProperty("GUID")] string Guid,
		[property: JsonProperty("LibName")] string LibName,
		[property: JsonProperty("LibId")] string LibId) : IEquatable<Custom>;

	public record DialogueEvent(
		[property: JsonProperty("Id")] string Id,
		[property: JsonProperty("Name")] string Name,
		[property: JsonProperty("ObjectPath")] string ObjectPath,
		[property: JsonProperty("GUID")] string Guid,
		[property: JsonProperty("Arguments")] IReadOnlyList<Argument> Arguments) : IEquatable<DialogueEvent>;
}

namespace Ak.Wwise.Manifest
{
	public record AudioDevice(
		[property: JsonProperty("Id")] string Id,
		[property: JsonProperty("Name")] string Name,
		[property: JsonProperty("ObjectPath")] string ObjectPath,
		[property: JsonProperty("GUID")] string Guid,
		[property: JsonProperty("LibName")] string LibName,
		[property: JsonProperty("LibId")] string LibId) : IEquatable<AudioDevice>;

	public record Argument(
		[property: JsonProperty("Id")] string Id,
		[property: JsonProperty("Name")] string Name,
		[property: JsonProperty("ObjectPath")] string ObjectPath,
		[property: JsonProperty("GUID")] string Guid) : IEquatable<Argument>;

	/// <summary>
	/// A state that an event's Set State action sets: its group and the state, by short id.
	/// </summary>
	public record ActionSetState(
		[property: JsonProperty("GroupId")] string GroupId,
		[property: JsonProperty("Id")] string Id) : IEquatable<ActionSetState>;

	/// <summary>
	/// JSON reading and writing go through DurationTypeConverter instead of Newtonsoft's default
	/// enum handling.
	/// </summary>
	[JsonConverter(typeof(DurationTypeConverter))]
	public enum DurationType
	{
		Estimated,
		Static,
	}

	/// <summary>
	/// IsDialogue is 1 and IsSequence is 2, so an item with both holds 3; test flags with HasFlag
	/// or a bitwise AND.
	/// </summary>
	[Flags]
	public enum MediaItemFlags
	{
		None = 0,
		IsDialogue = 1 << 0,
		IsSequence = 1 << 1,
	}

	/// <summary>
	/// The lookup takes a System.Guid, while the records keep GUID as a string, so callers parse it
	/// first.
	/// </summary>
	public interface IWwiseMediaResolver
	{
		MediaItem GetMediaInfo(Guid guid);
	}
}
