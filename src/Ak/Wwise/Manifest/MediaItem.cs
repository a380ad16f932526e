/*
 * Describes one sound bank object whose identity fields are fixed by the constructor; only
 * SoundBankOccuranceMask and Flags change afterwards, and the resolver ORs one bit into the mask
 * for each bank that lists the object.
 */
using System;

namespace Ak.Wwise.Manifest
{
    public class MediaItem
    {
        public readonly WwiseObjectType Type;

        public readonly Guid Guid;

        /// <summary>
        /// Guid.Empty when the object has no parent group; switches and states carry their group's
        /// GUID here.
        /// </summary>
        public readonly Guid GroupGuid;

        public readonly string Name;

        public readonly uint ShortId;

        public readonly string ObjectPath;

        /// <summary>
        /// Null when the manifest value is absent or is not a parsable number.
        /// </summary>
        public readonly float? MaxDuration;

        public readonly float? MinDuration;

        public readonly float? MaxAttenuationRadius;

        public ulong SoundBankOccuranceMask;

        public MediaItemFlags Flags;

        public MediaItem(WwiseObjectType type, Guid guid, Guid groupGuid, string name, uint shortId, string objectPath, float? maxDuration, float? minDuration, float? maxAttenuationRadius, MediaItemFlags flags)
        {
            Type = type;
            Guid = guid;
            GroupGuid = groupGuid;
            Name = name;
            ShortId = shortId;
            ObjectPath = objectPath;
            MaxDuration = maxDuration;
            MinDuration = minDuration;
            MaxAttenuationRadius = maxAttenuationRadius;
            Flags = flags;
        }

        public bool MatchesType(WwiseObjectType type)
        {
            return Type == type;
        }
    }
}
