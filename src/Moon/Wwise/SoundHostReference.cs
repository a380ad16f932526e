using System;

namespace Moon.Wwise
{
    /// <summary>
    /// Compared by value through IEquatable, so it can be used as a dictionary key without boxing.
    /// </summary>
    public readonly struct SoundHostReference : IEquatable<SoundHostReference>
    {
        public SoundHostReference(ISoundHost host) : this() { }
        public bool IsValid { get; }
        public bool Equals(SoundHostReference other) { return default; }
        public override bool Equals(object obj) { return default; }
        public override int GetHashCode() { return default; }

        /// <summary>
        /// Host is an ISoundHost; ASHost and RealHost keep the concrete types separately.
        /// </summary>
        public readonly ISoundHost Host;
        public readonly ArtificialSoundHost ASHost;
        public readonly SoundHost RealHost;
        /// <summary>
        /// Holds the Version read from the host.
        /// </summary>
        public readonly int Version;
        public readonly bool IsBound;
    }
}
