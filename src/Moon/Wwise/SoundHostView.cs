using System.Collections.Generic;
using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// What the sync code reads of a referenced host, as the host holds it now.
    /// </summary>
    public readonly struct SoundHostView
    {
        readonly SoundHostReference m_reference;

        public SoundHostView(SoundHostReference reference)
        {
            m_reference = reference;
        }

        ISoundHost Host => m_reference.Host;

        /// <summary>
        /// A host that went inactive or changed Version since it was referenced counts as gone.
        /// </summary>
        public bool IsNotDestroyed => m_reference.IsValid;
        public bool IsSpeakerListener => Host.SpeakerType != SpeakerType.None;
        public SpeakerType SpeakerType => Host.SpeakerType;
        public bool IsDiegetic => Host.IsDiegetic;
        /// <summary>
        /// Only a scene SoundHost can be a listener; listener zones track these hosts.
        /// </summary>
        public bool IsListener => m_reference.RealHost is { IsListener: true };
        public AudioObject AudioObject => new AudioObject(Host.Id);
        public (Vector3 position, Vector3 front, Vector3 top) Position => (Host.Position, Host.Front, Host.Top);
        public string MultiEffectorKeyword => Host.MultiEffectorKeyword;
        public EffectorZones EffectorZones => Host.EffectorZones;
    }

    /// <summary>
    /// Engine calls on one host's game object.
    /// </summary>
    public readonly struct AudioObject
    {
        public readonly ulong Id;

        public AudioObject(ulong id)
        {
            Id = id;
        }

        public AKRESULT SetPosition(Vector3 position, Vector3 front, Vector3 top) => AkSoundEngine.SetObjectPosition(Id, position, front, top);
        public AKRESULT ResetListeners() => AkSoundEngine.ResetListenersToDefault(Id);
        public AKRESULT SetListeners(int outputChannel) => AkSoundEngine.SetListenerOutputChannel(Id, outputChannel);
    }

    /// <summary>
    /// The listener zones a host is an effector of, by zone instance id.
    /// </summary>
    public class EffectorZones
    {
        public readonly HashSet<int> Zones = new HashSet<int>();

        public bool Proposition_UpdateEffectorZone(int listenerZoneId) => Zones.Contains(listenerZoneId);
    }

    public enum SpeakerType
    {
        None,
        Primary,
        Controller,
    }
}
