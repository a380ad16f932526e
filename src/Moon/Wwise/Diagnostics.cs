using System;
using System.Diagnostics;

namespace Moon.Wwise
{
    public static class DebugLogger
    {
        public static void LogWarning(string text)
        {
            Wwise.LogWarning(text);
        }

        /// <summary>
        /// Runs work that touches the engine from the caller's frame.
        /// </summary>
        public static void UExec(Action action)
        {
            action();
        }
    }

    public static class WwiseTracing
    {
        public static void LogWarning(string text)
        {
            Wwise.LogWarning(text);
        }
    }

    /// <summary>
    /// Running totals of the event system's activity, and of the time spent in profiled scopes.
    /// </summary>
    public static class TotalComposite
    {
        public const int WiseEventsTriggered = 0;
        public const int WiseEventCompletion = 1;
        public const int WiseEventTransition = 2;
        public const int ProfiledTicks = 3;

        static readonly long[] s_totals = new long[4];

        public static void Increment(int counter, long amount = 1)
        {
            s_totals[counter] += amount;
        }
    }

    /// <summary>
    /// Adds the time between its creation and Dispose to the profiled total.
    /// </summary>
    public readonly struct TotalScopedProfiler : IDisposable
    {
        readonly long m_start;

        public TotalScopedProfiler(string label)
        {
            m_start = Stopwatch.GetTimestamp();
        }

        public void Dispose()
        {
            TotalComposite.Increment(TotalComposite.ProfiledTicks, Stopwatch.GetTimestamp() - m_start);
        }
    }
}
