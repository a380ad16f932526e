namespace Moon.Wwise
{
    /// <summary>
    /// Per-task data of ExampleZoneProcessor: which hosts are inside the zone.
    /// </summary>
    public struct LZData
    {
        public System.Collections.Generic.HashSet<ulong> Inside;
    }

    public struct EZData
    {
        public System.Collections.Generic.HashSet<ulong> Inside;
    }
}
