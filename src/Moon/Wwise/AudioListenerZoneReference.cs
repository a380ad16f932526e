using System;

namespace Moon.Wwise
{
    /// <summary>
    /// Listener-side twin of AudioEmitterZoneReference. It stores the zone, its Unity instance ID
    /// and the Version seen at construction.
    /// </summary>
    public readonly struct AudioListenerZoneReference : IEquatable<AudioListenerZoneReference>
    {
        private readonly AudioListenerZone _zone;
        private readonly int _zoneInstanceId;
        private readonly long _version;

        public AudioListenerZoneReference(AudioListenerZone zone)
        {
            _zone = zone;
            // A null zone yields instance ID 0 and version 0, so a default struct and a reference
            // built from null hold the same values.
            _zoneInstanceId = zone != null ? zone.GetInstanceID() : 0;
            _version = zone != null ? zone.Version : 0;
        }

        public bool IsValid
        {
            get { return default; }
        }

        public AudioListenerZone Zone
        {
            get { return _zone; }
        }

        public int ZoneInstanceId
        {
            get { return _zoneInstanceId; }
        }

        public long Version
        {
            get { return _version; }
        }

        public bool Equals(AudioListenerZoneReference other)
        {
            return default;
        }

        public override bool Equals(object obj)
        {
            return default;
        }

        public override int GetHashCode()
        {
            return default;
        }
    }
}
