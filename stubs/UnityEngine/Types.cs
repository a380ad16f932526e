// Stand-in for the Unity engine (host program): value types, attributes and services this project calls.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Components must match exactly here; Unity's == counts vectors as equal when they differ
        /// by less than a tiny tolerance.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public bool Equals(Vector3 other) => this == other;
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public bool Contains(Vector3 p) =>
            Math.Abs(p.x - center.x) <= size.x / 2 && Math.Abs(p.y - center.y) <= size.y / 2 && Math.Abs(p.z - center.z) <= size.z / 2;
    }

    public static class Debug
    {
        /// <summary>Where the host's console lines go; Console by default.</summary>
        public static TextWriter Output = Console.Out;

        /// <summary>
        /// The context argument is ignored; in Unity it links the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context = null) => Output.WriteLine($"[Log] {message}");
        public static void LogWarning(object message, Object context = null) => Output.WriteLine($"[Warning] {message}");
        public static void LogError(object message, Object context = null) => Output.WriteLine($"[Error] {message}");
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Always 1/60 here; Unity gives the real time of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public static class Application
    {
        /// <summary>The player's folders; a host sets them before the scene starts.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");
        /// <summary>
        /// May be set here; Unity's is read-only, fixed by the platform and build.
        /// </summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }

    public static class JsonUtility
    {
        static readonly Newtonsoft.Json.JsonSerializerSettings s_settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
            {
                // Unity serializes public fields, not properties.
                IgnoreSerializableAttribute = true,
            },
        };

        /// <summary>
        /// Newtonsoft writes public properties as well as fields, skips private [SerializeField]
        /// fields and calls no ISerializationCallbackReceiver methods; Unity's JsonUtility writes
        /// public and [SerializeField] fields only and calls those methods.
        /// </summary>
        public static string ToJson(object obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj, s_settings);
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, s_settings);
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Reads local files only: the player's own data folders.</summary>
    public class UnityWebRequest : IDisposable
    {
        readonly string m_path;

        UnityWebRequest(string uri) { m_path = uri.StartsWith("file://") ? new Uri(uri).LocalPath : uri; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        /// <summary>The file is read in the background; the operation is done once it has been read or has failed.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation(System.Threading.Tasks.Task.Run(() =>
        {
            try { downloadHandler.text = File.ReadAllText(m_path); }
            catch (IOException e) { error = e.Message; }
            catch (UnauthorizedAccessException e) { error = e.Message; }
        }));

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation
    {
        readonly System.Threading.Tasks.Task m_task;

        internal UnityWebRequestAsyncOperation(System.Threading.Tasks.Task task) { m_task = task; }

        public bool isDone => m_task.IsCompleted;
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }
}

namespace UnityEngine
{
    /// <summary>The editor's scene gizmos: the stand-in draws nothing.</summary>
    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
