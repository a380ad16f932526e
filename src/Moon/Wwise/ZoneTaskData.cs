namespace Moon.Wwise
{
    /// <summary>
    /// Per-task data of ExampleZoneProcessor: which hosts are inside the zone, by reference, so a
    /// host that went inactive is still known until its exit is sent.
    /// </summary>
    public struct LZData
    {
        public System.Collections.Generic.HashSet<SoundHostReference> Inside;
    }

    public struct EZData
    {
        public System.Collections.Generic.HashSet<SoundHostReference> Inside;
    }
}
