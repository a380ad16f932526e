using System;

namespace Moon.Wwise
{
    /// <summary>
    /// Compared by value through IEquatable, so it can be used as a dictionary key without boxing.
    /// </summary>
    public readonly struct SoundHostReference : IEquatable<SoundHostReference>
    {
        public SoundHostReference(ISoundHost host) : this()
        {
            Host = host;
            ASHost = host as ArtificialSoundHost;
            RealHost = host as SoundHost;
            Version = host?.Version ?? 0;
            IsBound = host != null;
        }

        /// <summary>
        /// Bound to a host that is still active and has not changed Version since.
        /// </summary>
        public bool IsValid => IsBound && Host.IsActive && Host.Version == Version;
        public bool Equals(SoundHostReference other) { return ReferenceEquals(Host, other.Host) && Version == other.Version; }
        public override bool Equals(object obj) { return obj is SoundHostReference other && Equals(other); }
        public override int GetHashCode() { return HashCode.Combine(Host, Version); }

        /// <summary>
        /// The host's engine game object id, so a reference can be passed wherever the engine takes one.
        /// </summary>
        public static implicit operator ulong(SoundHostReference reference) => reference.IsBound ? reference.Host.Id : 0;

        public ulong Name() => this;
        public string GetName() => IsBound ? Host.GetName() : "<unbound>";
        public string GetDesignation() => $"{GetName()} (id {Name()}, version {Version})";
        public SoundHostView? Get() => IsBound ? new SoundHostView(this) : null;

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
