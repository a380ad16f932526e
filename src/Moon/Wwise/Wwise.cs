/*
 * Holds global Wwise debug switches, an optional disable check and the active hub, and sends
 * messages to the Unity console. Only Log is gated by DebugLog.
 */
namespace Moon.Wwise
{
    using UnityEngine;

    public static class Wwise {
        public static bool DebugDraw;
        public static bool DebugLog;
        public static bool LogGlobalSoundHostCalls;
        public static bool UseDelayedCallbacks;
        public static System.Func<bool> WwiseDisabled;

        /// <summary>
        /// Shared by every caller of Current. WwiseHub.Update and LateUpdate compare against it to
        /// decide which hub does per-frame work.
        /// </summary>
        static WwiseHub main;
        public static WwiseHub Current {
            get => main;
            set => main = value;
        }

        public static void Log(string text, Object obj = null) {
            if (DebugLog)
                UnityEngine.Debug.Log(text, obj);
        }

        /// <summary>
        /// Warnings and errors always reach the console, whatever DebugLog is set to.
        /// </summary>
        public static void LogWarning(string message, Object obj = null) {
            UnityEngine.Debug.LogWarning(message, obj);
        }

        public static void LogError(string message, Object obj = null) {
            UnityEngine.Debug.LogError(message, obj);
        }
    }

}
