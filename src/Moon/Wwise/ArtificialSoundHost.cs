using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// A sound host with no GameObject: an engine game object at a world position, lent out by
    /// WwiseGameObjectSystem and handed back when its sound ends.
    /// </summary>
    public class ArtificialSoundHost : ISoundHost
    {
        public ArtificialSoundHost(ulong id)
        {
            Id = id;
        }

        public ulong Id { get; }
        public int Version { get; private set; }
        public bool IsActive { get; private set; }
        public string Name { get; private set; }
        public Vector3 Position { get; set; }
        public Vector3 Front { get; set; } = Vector3.forward;
        public Vector3 Top { get; set; } = Vector3.up;
        public SpeakerType SpeakerType { get; set; }
        public bool IsDiegetic { get; set; }
        public string MultiEffectorKeyword { get; set; }
        public EffectorZones EffectorZones { get; } = new EffectorZones();

        public string GetName() => Name;

        internal void Activate(string name, Vector3 position)
        {
            Name = name;
            Position = position;
            IsActive = true;
            Version++;
        }

        internal void Deactivate()
        {
            IsActive = false;
            Version++;
        }
    }
}
