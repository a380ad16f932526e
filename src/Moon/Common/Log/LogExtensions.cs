using System.Runtime.CompilerServices;

namespace Moon.Common.Log
{
    /// <summary>
    /// Logging from any object, through the Wwise log: Log and LogCaller name the caller's type and member.
    /// </summary>
    public static class LogExtensions
    {
        public static void Log(this object source, [CallerMemberName] string member = null)
        {
            global::Moon.Wwise.Wwise.Log($"{source.GetType().Name}.{member}");
        }

        public static void LogWarning(this object source, string text)
        {
            global::Moon.Wwise.Wwise.LogWarning($"{source.GetType().Name}: {text}");
        }

        public static void LogCaller(this object source, [CallerMemberName] string member = null, [CallerFilePath] string file = null, [CallerLineNumber] int line = 0)
        {
            global::Moon.Wwise.Wwise.Log($"{source.GetType().Name}.{member} ({System.IO.Path.GetFileName(file)}:{line})");
        }
    }
}
