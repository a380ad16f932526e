/*
 * Value handle to a listener zone that records the zone's instance id and Version at construction,
 * so code holding it can detect that the zone has since been disabled, re-enabled or destroyed.
 * IsValid reads the live zone. Equality and the hash use only the recorded id and Version, so
 * references to one zone from before and after a re-enable differ.
 */
using System;

namespace Moon.Wwise
{
    public readonly struct AudioListenerZoneReference : IEquatable<AudioListenerZoneReference>
    {
        private readonly AudioListenerZone _zone;
        private readonly int _zoneInstanceId;
        private readonly long _version;

        public AudioListenerZoneReference(AudioListenerZone zone)
        {
            _zone = zone;
            // With a null zone both recorded values are 0, and IsValid stays false because _zone
            // is null.
            _zoneInstanceId = zone != null ? zone.GetInstanceID() : 0;
            _version = zone != null ? zone.Version : 0;
        }

        /// <summary>
        /// The zone is alive, active and still at the Version seen at construction.
        /// </summary>
        public bool IsValid
        {
            // A destroyed zone compares equal to null through Unity's object comparison, so this
            // turns false without touching the zone.
            get { return _zone != null && _zone.IsActive && _zone.Version == _version; }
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
            return _zoneInstanceId == other._zoneInstanceId && _version == other._version;
        }

        public override bool Equals(object obj)
        {
            return obj is AudioListenerZoneReference other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(_zoneInstanceId, _version);
        }
    }
}
