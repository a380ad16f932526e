/*
 * Maps the Wwise SoundBanksInfo manifest JSON to records and back with Newtonsoft.Json, with every
 * read and write sharing one settings object. It also routes media lookups by GUID through
 * whichever resolver is active. Parsing goes through ParsedSoundBanksInfo.FromJson, and writing
 * goes through the ToJson extension. WwiseMediaLookup prefers a resolver assigned to
 * EditorResolver and otherwise creates a runtime resolver lazily on first use.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Converters;
using UnityEngine;
using AK.Wwise;
namespace Ak.Wwise.Manifest
{
    /// <summary>
    /// Each positional parameter is bound to a fixed manifest key, so renaming a parameter leaves
    /// the JSON unchanged; the "GUID" key fills the Guid property.
    /// </summary>
    public record SwitchGroup([property: Newtonsoft.Json.JsonProperty("Id")] string? Id, [property: Newtonsoft.Json.JsonProperty("Name")] string? Name, [property: Newtonsoft.Json.JsonProperty("ObjectPath")] string? ObjectPath, [property: Newtonsoft.Json.JsonProperty("GUID")] string? Guid, [property: Newtonsoft.Json.JsonProperty("Switches")] IReadOnlyList<Switch> Switches, [property: Newtonsoft.Json.JsonProperty("GameParameterRef")] GameParameterRef? GameParameterRef);
    public record SwitchValue([property: Newtonsoft.Json.JsonProperty("GroupType")] string? GroupType, [property: Newtonsoft.Json.JsonProperty("GroupId")] string? GroupId, [property: Newtonsoft.Json.JsonProperty("Id")] string? Id, [property: Newtonsoft.Json.JsonProperty("GUID")] string? Guid, [property: Newtonsoft.Json.JsonProperty("Default")] string? Default);

    public class ParsedSoundBanksInfo
    {
        /// <summary>
        /// Required.Always makes deserialization throw when the top-level "SoundBanksInfo" key is
        /// absent or null, instead of returning an object with a null property.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SoundBanksInfo", Required = Newtonsoft.Json.Required.Always)]
        public SoundBanksInfo SoundBanksInfo { get; set; }

        public static ParsedSoundBanksInfo FromJson(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ParsedSoundBanksInfo>(json, Manifest.Converter.Settings);
        }

        /// <summary>
        /// Reads the stream incrementally through a JsonTextReader rather than loading the whole
        /// text first; the reader is never disposed here, so the caller still owns and closes the
        /// stream.
        /// </summary>
        public static ParsedSoundBanksInfo FromJson(System.IO.Stream stream)
        {
            var sr = new System.IO.StreamReader(stream);
            var jsonTextReader = new Newtonsoft.Json.JsonTextReader(sr);
            // CreateDefault applies the same Converter.Settings as the string overload, so both
            // overloads parse a given manifest identically.
            return Newtonsoft.Json.JsonSerializer.CreateDefault(Converter.Settings).Deserialize<ParsedSoundBanksInfo>(jsonTextReader);
        }
    }
    
    public static class Serialize
    {
        public static string ToJson(this ParsedSoundBanksInfo self) => Newtonsoft.Json.JsonConvert.SerializeObject(self, Manifest.Converter.Settings);
    }
    
    internal static class Converter
    {
        /// <summary>
        /// With DateParseHandling.None, date-like text is not turned into dates while reading
        /// untyped tokens, and the ISO converter reads zone-less dates as UTC.
        /// </summary>
        public static readonly Newtonsoft.Json.JsonSerializerSettings Settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            MetadataPropertyHandling = Newtonsoft.Json.MetadataPropertyHandling.Ignore,
            DateParseHandling = Newtonsoft.Json.DateParseHandling.None,
            Converters =
            {
                new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
            },
        };
    }
    
    /// <summary>
    /// Converts between the lowercase JSON strings "estimated"/"static" and DurationType values.
    /// CanConvert accepts every type, and this converter is not listed in Converter.Settings.
    /// </summary>
    class DurationTypeConverter : Newtonsoft.Json.JsonConverter
    {
        public override bool CanConvert(Type t) => true;

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type t, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            var value = serializer.Deserialize<string>(reader);
            
            // Matching is case-sensitive, so "Static" or "ESTIMATED" reaches the default branch
            // and throws.
            switch (value)
            {
                case "estimated": return DurationType.Estimated;
                case "static": return DurationType.Static;
                default: throw new Exception("Unknown DurationType");
            }
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object untypedValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            // ToString yields the enum member name. For example, DurationType.Static gives
            // "Static", which is written as "static".
            var value = untypedValue.ToString();
            switch (value)
            {
                case "Estimated":
                    serializer.Serialize(writer, "estimated");
                    return;
                case "Static":
                    serializer.Serialize(writer, "static");
                    return;
            }

        }

        /// <summary>
        /// The converter holds no state, so one shared instance serves every use.
        /// </summary>
        public static readonly DurationTypeConverter Singleton = new DurationTypeConverter();
    }

    public static class WwiseMediaLookup
    {
        static SoundbanksInfoMediaResolver m_runtimeResolver;
        /// <summary>
        /// A non-null EditorResolver always wins; setting it back to null makes lookups fall back
        /// to the runtime resolver.
        /// </summary>
        public static IWwiseMediaResolver Resolver => EditorResolver ?? SoundBanksInfoResolver;
        public static SoundbanksInfoMediaResolver SoundBanksInfoResolver => m_runtimeResolver ??= new SoundbanksInfoMediaResolver(null);
        public static IWwiseMediaResolver? EditorResolver { get; set; }

        /// <summary>
        /// Reads the manifest at PathToSoundbanksInfo into the runtime resolver; one created here
        /// has read it already.
        /// </summary>
        public static void ReloadSoundBanksInfo()
        {
            // Re-initializing the existing instance keeps any reference already taken from
            // SoundBanksInfoResolver pointing at the reloaded data.
            if (m_runtimeResolver == null)
                m_runtimeResolver = new SoundbanksInfoMediaResolver(null);
            else
                m_runtimeResolver.Initialize();
        }

        /// <summary>
        /// Each call reads Resolver again, so assigning EditorResolver changes the results of all
        /// later lookups.
        /// </summary>
        public static string? GetName(Guid guid) => Resolver.GetName(guid);
        public static uint GetShortId(Guid guid) => Resolver.GetShortId(guid);
        public static float? GetMaxAttenuation(Guid guid) => Resolver.GetMaxAttenuation(guid);
        public static float? GetMaxDuration(Guid guid) => Resolver.GetMaxDuration(guid);
        public static float? GetMinDuration(Guid guid) => Resolver.GetMinDuration(guid);
    }

    public static class WwiseMediaResolverExtensions
    {
        /// <summary>
        /// A GUID with no media entry yields null instead of throwing.
        /// </summary>
        public static string? GetName(this IWwiseMediaResolver resolver, Guid guid) => resolver.GetMediaInfo(guid)?.Name;
        /// <summary>
        /// A missing entry returns 0, so callers cannot tell a short ID of 0 apart from an unknown
        /// GUID.
        /// </summary>
        public static uint GetShortId(this IWwiseMediaResolver resolver, Guid guid) => resolver.GetMediaInfo(guid)?.ShortId ?? 0;
        public static float? GetMaxAttenuation(this IWwiseMediaResolver resolver, Guid guid) => resolver.GetMediaInfo(guid)?.MaxAttenuationRadius;
        public static float? GetMaxDuration(this IWwiseMediaResolver resolver, Guid guid) => resolver.GetMediaInfo(guid)?.MaxDuration;
        public static float? GetMinDuration(this IWwiseMediaResolver resolver, Guid guid) => resolver.GetMediaInfo(guid)?.MinDuration;
    }
}
