/*
 * Keeps an optional output-device override in a JSON file under Unity's persistent data path.
 * LoadOutputSettings reads that file and SetPanningRule rewrites it, both through JsonUtility,
 * which needs the nested class to stay Serializable.
 */
using System.IO;
using UnityEngine;

public class WwiseOutputDeviceOverrideSettings
{
    [System.Serializable]
    public class OutputSettings
    {
        public uint OutputDeviceId;

        public bool WindowsSpatialEnabled;

        public AkPanningRule PanningRule;
    }

    public OutputSettings Output;

    public static string FilePath => Path.Combine(Application.persistentDataPath, "WwiseOutputDeviceOverrideSettings.json");

    public static OutputSettings LoadOutputSettings()
    {
        // Null when the settings file does not exist.
        return Load()?.Output;
    }

    /// <summary>
    /// Keeps the other settings in the file, creating it when missing.
    /// </summary>
    public static void SetPanningRule(AkPanningRule rule)
    {
        var settings = Load() ?? new WwiseOutputDeviceOverrideSettings();
        settings.Output ??= new OutputSettings();
        settings.Output.PanningRule = rule;
        // Creates the persistent data folder first so that writing the file does not fail on a
        // missing directory.
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, JsonUtility.ToJson(settings));
    }

    private static WwiseOutputDeviceOverrideSettings Load() => File.Exists(FilePath) ? JsonUtility.FromJson<WwiseOutputDeviceOverrideSettings>(File.ReadAllText(FilePath)) : null;
}
