using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.Networking;

namespace Ak.Wwise.Manifest
{
    /// <summary>
    /// Builds a lookup of media items keyed by GUID from the sound bank manifest.
    /// </summary>
    public class SoundbanksInfoMediaResolver : IWwiseMediaResolver
    {
        private Dictionary<Guid, MediaItem> m_database;

        public static string PathToSoundbanksInfo { get; set; }

        public SoundbanksInfoMediaResolver(Func<ParsedSoundBanksInfo> preloadSoundBankInfo)
        {
            Initialize(preloadSoundBankInfo);
        }

        /// <summary>
        /// If a preload delegate is supplied, it provides the parsed manifest.
        /// </summary>
        public void Initialize([Optional] Func<ParsedSoundBanksInfo> preloadSoundBankInfo)
        {
        }

        private string ReadFileWithWWW(string filePath)
        {
            return null;
        }

        public IReadOnlyDictionary<Guid, MediaItem> Database => null;

        public bool IsQuerying => false;

        public MediaItem GetMediaInfo(Guid guid) => m_database != null && m_database.TryGetValue(guid, out var item) ? item : null;

        /// <summary>
        /// Returns null when there is no usable value, which leaves the duration or radius unset.
        /// </summary>
        private float? ParseFloat(string str)
        {
            return null;
        }

        private uint ParseUint(string str)
        {
            return 0u;
        }

        /// <summary>
        /// The bank index selects which bit of the item's occurrence mask is set.
        /// </summary>
        private bool CheckAdd(Guid guid, MediaItem item, int bankIndex)
        {
            return false;
        }

        private void Parse(ParsedSoundBanksInfo manifest)
        {
        }
    }
}
