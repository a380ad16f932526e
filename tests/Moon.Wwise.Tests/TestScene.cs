using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Moon.Wwise.Tests
{
    /// <summary>Every test class that touches the engine, the hub or other statics runs in this one collection, one at a time.</summary>
    [CollectionDefinition("Wwise")]
    public class WwiseCollection
    {
    }

    /// <summary>
    /// A scene as the game starts it: the bootstrap GameObject with WwiseIntegration (banks from the
    /// StreamingAssets folder), the engine's lines captured in Engine and the host's console in Log.
    /// Dispose destroys the bootstrap.
    /// </summary>
    public sealed class TestScene : IDisposable
    {
        public readonly GameObject Bootstrap = new GameObject("Bootstrap");
        public readonly StringWriter Engine = new StringWriter();
        public readonly StringWriter Log = new StringWriter();
        readonly System.Collections.Generic.List<GameObject> m_objects = new System.Collections.Generic.List<GameObject>();

        public TestScene()
        {
            AkSoundEngine.Output = Engine;
            Debug.Output = Log;
            Bootstrap.AddComponent<WwiseIntegration>();
        }

        public WwiseHub Hub => Wwise.Current;

        public void Frames(int count = 1)
        {
            for (int i = 0; i < count; i++)
                GameObject.RunFrame();
        }

        public T Add<T>(string name, Vector3 position = default, Action<T> configure = null) where T : Component, new()
        {
            var go = new GameObject(name);
            m_objects.Add(go);
            go.transform.position = position;
            go.SetActive(false);
            var component = go.AddComponent<T>();
            configure?.Invoke(component);
            go.SetActive(true);
            return component;
        }

        public void Dispose()
        {
            foreach (var go in m_objects)
                UnityEngine.Object.Destroy(go);
            UnityEngine.Object.Destroy(Bootstrap);
            AkSoundEngine.Output = Debug.Output = Console.Out;
        }
    }
}
