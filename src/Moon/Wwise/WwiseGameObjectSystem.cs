using System.Collections.Generic;
using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// Keeps the active sound hosts of the scene, drives their OnUpdate, and lends out artificial hosts.
    /// </summary>
    public class WwiseGameObjectSystem
    {
        readonly List<IUpdateHandler> m_activeHosts = new List<IUpdateHandler>();
        ArtificialSoundHost[] m_artificialSoundHosts;

        public IReadOnlyList<IUpdateHandler> ActiveHosts => m_activeHosts;

        /// <summary>
        /// Sizes the artificial host pool; their engine ids start at ArtificialSoundHostIdRange.
        /// </summary>
        public void Initialize()
        {
            m_artificialSoundHosts = new ArtificialSoundHost[WwiseMoonSettings.MaxArtificialSoundHosts];
            for (int i = 0; i < m_artificialSoundHosts.Length; i++)
                m_artificialSoundHosts[i] = new ArtificialSoundHost(WwiseMoonSettings.ArtificialSoundHostIdRange + (ulong)i);
        }

        public void AddHost(IUpdateHandler host)
        {
            m_activeHosts.Add(host);
        }

        public void RemoveHost(IUpdateHandler host)
        {
            m_activeHosts.Remove(host);
        }

        public void Update()
        {
            UpdateHosts(UpdateType.Update);
        }

        public void LateUpdate()
        {
            UpdateHosts(UpdateType.LateUpdate);
        }

        void UpdateHosts(UpdateType type)
        {
            foreach (var host in m_activeHosts.ToArray())
                if (host.UpdateType == type)
                    host.OnUpdate(Time.deltaTime);
        }

        /// <summary>
        /// Takes a free artificial host, registers it with the engine at the position and commits its
        /// position to the sync; null when every one is in use.
        /// </summary>
        public ArtificialSoundHost TakeArtificialSoundHost(string name, Vector3 position)
        {
            foreach (var host in m_artificialSoundHosts)
            {
                if (host.IsActive)
                    continue;

                host.Activate(name, position);
                AkSoundEngine.RegisterGameObj(host.Id, name);
                Wwise.Current.Syncs.CommitPosition(host);
                return host;
            }

            Wwise.LogError("[Wwise] Every artificial sound host is in use");
            return null;
        }

        public void ReleaseArtificialSoundHost(ArtificialSoundHost host)
        {
            if (!host.IsActive)
                return;

            host.Deactivate();
            AkSoundEngine.UnregisterGameObj(host.Id);
        }

        public void Dispose()
        {
            if (m_artificialSoundHosts != null)
                foreach (var host in m_artificialSoundHosts)
                    ReleaseArtificialSoundHost(host);
            m_activeHosts.Clear();
        }
    }
}
