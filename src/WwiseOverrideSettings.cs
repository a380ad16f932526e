/*
 * Holds pool, voice-count, codec-mode and heap-size override values as public fields, plus the
 * path of their JSON file inside Unity's streaming assets folder.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class WwiseOverrideSettings
{
    public uint ShapeDefaultPoolSize;

    public ushort MaximumNumberOfXMAVoices;

    public bool UseHardwareCodecLowLatencyMode;

    public uint APUHeapCachedSize;

    public uint APUHeapNonCachedSize;

    public static string path => System.IO.Path.Combine(Application.streamingAssetsPath, "WwiseOverrideSettings.json");
}
