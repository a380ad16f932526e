/*
 * Maps one JSON object's four string keys onto a mutable record, and Deconstruct returns them in
 * declaration order.
 */
using Newtonsoft.Json;

#nullable disable

namespace Ak.Wwise.Manifest;

public record State
{
	[JsonProperty("Id")]
	public string Id
	{
		get;
		set;
	}

	[JsonProperty("Name")]
	public string Name
	{
		get;
		set;
	}

	[JsonProperty("ObjectPath")]
	public string ObjectPath
	{
		get;
		set;
	}

	/// <summary>
	/// The JSON key is upper-case GUID; this attribute binds it to the Guid property.
	/// </summary>
	[JsonProperty("GUID")]
	public string Guid
	{
		get;
		set;
	}

	public void Deconstruct(out string Id, out string Name, out string ObjectPath, out string Guid)
	{
		Id = this.Id;
		Name = this.Name;
		ObjectPath = this.ObjectPath;
		Guid = this.Guid;
	}
}
