/*
 * Builds a lookup from object GUID to MediaItem out of a parsed SoundBanks manifest, taken from a
 * caller-supplied loader or read synchronously from the file at the static path. Parse walks each
 * bank's object lists and feeds every entry through the local Add, which parses its strings into a
 * MediaItem. CheckAdd then keeps the first item per GUID and marks each bank that lists it in that
 * item's mask.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using UnityEngine.Networking;

namespace Ak.Wwise.Manifest
{
    public class SoundbanksInfoMediaResolver : IWwiseMediaResolver
    {
        /// <summary>
        /// Keyed by the object's parsed GUID; each Initialize call replaces it with a new, empty
        /// dictionary, so entries from an earlier load are discarded.
        /// </summary>
        private Dictionary<Guid, MediaItem> m_database;

        /// <summary>
        /// True only while Initialize is fetching the manifest; it is cleared before parsing
        /// starts.
        /// </summary>
        private bool m_isQuerying;

        /// <summary>
        /// Static, so every resolver shares it; it is consulted only when no preload delegate is
        /// given.
        /// </summary>
        public static string PathToSoundbanksInfo { get; set; }

        public SoundbanksInfoMediaResolver(Func<ParsedSoundBanksInfo> preloadSoundBankInfo)
        {
            Initialize(preloadSoundBankInfo);
        }

        public void Initialize([Optional] Func<ParsedSoundBanksInfo> preloadSoundBankInfo)
        {
            m_database = new Dictionary<Guid, MediaItem>();
            m_isQuerying = true;
            // The delegate wins over the path; with neither, or when the file read yields null,
            // the manifest is null and the database stays empty.
            var manifest = preloadSoundBankInfo != null ? preloadSoundBankInfo()
                : PathToSoundbanksInfo != null && ReadFileWithWWW(PathToSoundbanksInfo) is { } json ? ParsedSoundBanksInfo.FromJson(json) : null;
            m_isQuerying = false;
            if (manifest != null)
                Parse(manifest);
        }

        /// <summary>
        /// Null when the file cannot be read.
        /// </summary>
        private string ReadFileWithWWW(string filePath)
        {
            using var request = UnityWebRequest.Get(filePath);
            var operation = request.SendWebRequest();
            // Spins on the calling thread until the request completes, which makes this read
            // synchronous.
            while (!operation.isDone) { }
            return request.error == null ? request.downloadHandler.text : null;
        }

        public IReadOnlyDictionary<Guid, MediaItem> Database => m_database;

        public bool IsQuerying => m_isQuerying;

        public MediaItem GetMediaInfo(Guid guid) => m_database != null && m_database.TryGetValue(guid, out var item) ? item : null;

        private float? ParseFloat(string str)
        {
            // Null for null or unparsable text, which is how absent durations reach MediaItem.
            return float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : null;
        }

        private uint ParseUint(string str)
        {
            // NumberStyles.None accepts digits only, so a sign, whitespace, non-numeric or
            // out-of-range text yields 0; for example "42" gives 42 and " 42" gives 0.
            return uint.TryParse(str, NumberStyles.None, CultureInfo.InvariantCulture, out var value) ? value : 0u;
        }

        private bool CheckAdd(Guid guid, MediaItem item, int bankIndex)
        {
            var added = m_database.TryAdd(guid, item);
            // Runs for duplicates too: an object in banks 0 and 3 keeps the item from bank 0 with
            // mask 0b1001. Shift counts on a ulong use only the low six bits, so only bank indices
            // 0 to 63 get distinct bits.
            m_database[guid].SoundBankOccuranceMask |= 1ul << bankIndex;
            return added;
        }

        private void Parse(ParsedSoundBanksInfo manifest)
        {
            // A missing bank list, or a missing per-type list inside a bank, is treated as empty.
            var banks = manifest.SoundBanksInfo.SoundBanks ?? [];
            for (var i = 0; i < banks.Count; i++)
            {
                var bank = banks[i];
                foreach (var e in bank.Events ?? [])
                    Add(i, WwiseObjectType.Event, e.Id, e.Name, e.ObjectPath, e.Guid, null, e.DurationMax, e.DurationMin, e.MaxAttenuation);
                foreach (var e in bank.DialogueEvents ?? [])
                    Add(i, WwiseObjectType.DialogueEvent, e.Id, e.Name, e.ObjectPath, e.Guid, flags: MediaItemFlags.IsDialogue | MediaItemFlags.IsSequence);
                foreach (var p in bank.GameParameters ?? [])
                    Add(i, WwiseObjectType.GameParameter, p.Id, p.Name, p.ObjectPath, p.Guid);
                foreach (var g in bank.SwitchGroups ?? [])
                {
                    Add(i, WwiseObjectType.SwitchGroup, g.Id, g.Name, g.ObjectPath, g.Guid);
                    // Each switch is added with its group's GUID as GroupGuid; other items get
                    // Guid.Empty.
                    foreach (var s in g.Switches ?? [])
                        Add(i, WwiseObjectType.Switch, s.Id, s.Name, s.ObjectPath, s.Guid, g.Guid);
                }
                foreach (var g in bank.StateGroups ?? [])
                {
                    Add(i, WwiseObjectType.StateGroup, g.Id, g.Name, g.ObjectPath, g.Guid);
                    foreach (var s in g.States ?? [])
                        Add(i, WwiseObjectType.State, s.Id, s.Name, s.ObjectPath, s.Guid, g.Guid);
                }
                foreach (var b in bank.Busses ?? [])
                    Add(i, WwiseObjectType.Bus, b.Id, b.Name, b.ObjectPath, b.Guid);
                foreach (var b in bank.AuxBusses ?? [])
                    Add(i, WwiseObjectType.AuxBus, b.Id, b.Name, b.ObjectPath, b.Guid);
                foreach (var t in bank.AcousticTextures ?? [])
                    Add(i, WwiseObjectType.AcousticTexture, t.Id, t.Name, t.ObjectPath, t.Guid);
                foreach (var t in bank.Triggers ?? [])
                    Add(i, WwiseObjectType.Trigger, t.Id, t.Name, t.ObjectPath, t.Guid);
            }

            void Add(int bankIndex, WwiseObjectType type, string id, string name, string path, string guid, string groupGuid = null, string maxDuration = null, string minDuration = null, string maxAttenuation = null, MediaItemFlags flags = MediaItemFlags.None)
            {
                // Guid.Parse throws on a malformed GUID string, which stops the rest of the parse.
                var key = Guid.Parse(guid);
                var group = groupGuid != null ? Guid.Parse(groupGuid) : Guid.Empty;
                CheckAdd(key, new MediaItem(type, key, group, name, ParseUint(id), path, ParseFloat(maxDuration), ParseFloat(minDuration), ParseFloat(maxAttenuation), flags), bankIndex);
            }
        }
    }
}
