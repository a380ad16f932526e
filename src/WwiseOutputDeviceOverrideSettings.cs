public class WwiseOutputDeviceOverrideSettings
{
    /// <summary>
    /// Serializable so that Unity and the JSON layer can store it.
    /// </summary>
    [System.Serializable]
    public class OutputSettings
    {
        public uint OutputDeviceId;

        public bool WindowsSpatialEnabled;

        public AkPanningRule PanningRule;
    }

    public OutputSettings Output;

    public static string FilePath => null;

    /// <summary>
    /// Returns the output settings read from FilePath.
    /// </summary>
    public static OutputSettings LoadOutputSettings()
    {
        return null;
    }

    public static void SetPanningRule(AkPanningRule rule)
    {
    }
}
