using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// Something the engine hears or plays from: a SoundHost in the scene or an ArtificialSoundHost.
    /// Id is its engine game object id; Version changes whenever it stops being what references saw.
    /// </summary>
    public interface ISoundHost
    {
        ulong Id { get; }
        int Version { get; }
        bool IsActive { get; }
        Vector3 Position { get; }
        Vector3 Front { get; }
        Vector3 Top { get; }
        SpeakerType SpeakerType { get; }
        bool IsDiegetic { get; }
        string MultiEffectorKeyword { get; }
        EffectorZones EffectorZones { get; }
        string GetName();
    }
}
