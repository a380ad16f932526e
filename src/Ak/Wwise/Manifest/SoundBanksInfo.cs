/*
 * Holds a JSON manifest's top-level fields as a mutable record: Newtonsoft.Json maps each tagged
 * key onto its property, nested values deserialize into RootPaths, DialogueEvent and SoundBank
 * objects, and Deconstruct hands back all eight properties in declaration order.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

#nullable disable

namespace Ak.Wwise.Manifest;

public record SoundBanksInfo
{
	[JsonProperty("Platform")]
	public string Platform
	{
		get;
		set;
	}

	[JsonProperty("BasePlatform")]
	public string BasePlatform
	{
		get;
		set;
	}

	[JsonProperty("SchemaVersion")]
	public string SchemaVersion
	{
		get;
		set;
	}

	[JsonProperty("SoundBankVersion")]
	public string SoundBankVersion
	{
		get;
		set;
	}

	[JsonProperty("RootPaths")]
	public RootPaths RootPaths
	{
		get;
		set;
	}

	[JsonProperty("DialogueEvents")]
	public IReadOnlyList<DialogueEvent> DialogueEvents
	{
		get;
		set;
	}

	[JsonProperty("SoundBanks")]
	public IReadOnlyList<SoundBank> SoundBanks
	{
		get;
		set;
	}

	[JsonProperty("FileHash")]
	public string FileHash
	{
		get;
		set;
	}

	/// <summary>
	/// Callers' positional patterns must follow this parameter order; a key missing from the JSON
	/// leaves its out value null, since no defaults are set and nullable checks are off.
	/// </summary>
	public void Deconstruct(out string Platform, out string BasePlatform, out string SchemaVersion, out string SoundBankVersion, out RootPaths RootPaths, out IReadOnlyList<DialogueEvent> DialogueEvents, out IReadOnlyList<SoundBank> SoundBanks, out string FileHash)
	{
		Platform = this.Platform;
		BasePlatform = this.BasePlatform;
		SchemaVersion = this.SchemaVersion;
		SoundBankVersion = this.SoundBankVersion;
		RootPaths = this.RootPaths;
		DialogueEvents = this.DialogueEvents;
		SoundBanks = this.SoundBanks;
		FileHash = this.FileHash;
	}
}
