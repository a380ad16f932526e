/*
 * Shared service instances and a per-frame send budget: PerformanceManager counts the positions
 * and RTPC values sent in the current Unity frame and refuses once a budget is used up, while
 * SyncAnalytics tallies sends per RTPC name.
 */
using System.Collections.Generic;

namespace Moon.Wwise
{
    public static class Services
    {
        public static readonly PerformanceManager PerformanceManager = new PerformanceManager();
        public static readonly WwiseSyncManager WwiseSyncManager = new WwiseSyncManager();
    }

    /// <summary>
    /// How many positions and RTPC values may be sent to the engine in one frame.
    /// </summary>
    public class PerformanceManager
    {
        public int PositionsPerFrame = 256;
        public int RtpcsPerFrame = 256;

        int m_frame = -1, m_positionsSent, m_rtpcsSent;

        public bool CanSendPosition() => Spend(ref m_positionsSent, PositionsPerFrame);

        public bool CanSendRTPC() => Spend(ref m_rtpcsSent, RtpcsPerFrame);

        /// <summary>
        /// Both counters reset on the first call in a new frame, whichever kind it is; with a
        /// budget of 256, calls 1 to 256 in a frame return true and the 257th returns false until
        /// the frame count changes.
        /// </summary>
        bool Spend(ref int sent, int budget)
        {
            if (m_frame != SoundEffectsManager.UnityFrameCount)
            {
                m_frame = SoundEffectsManager.UnityFrameCount;
                m_positionsSent = m_rtpcsSent = 0;
            }
            if (sent >= budget)
                return false;
            sent++;
            return true;
        }
    }

    public class WwiseSyncManager
    {
        public readonly SyncAnalytics Analytics = new SyncAnalytics();
    }

    /// <summary>
    /// How often each RTPC was sent by the sync.
    /// </summary>
    public class SyncAnalytics
    {
        readonly Dictionary<string, int> m_rtpcCounts = new Dictionary<string, int>();

        public void RegisterRTPC(string name)
        {
            // A null name is counted under the empty string.
            m_rtpcCounts[name ?? string.Empty] = m_rtpcCounts.GetValueOrDefault(name ?? string.Empty) + 1;
        }
    }
}
