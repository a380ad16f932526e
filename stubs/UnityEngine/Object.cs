// Stand-in for the Unity engine (host program): only the members this project calls, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextInstanceId;
        readonly int m_instanceId = ++s_nextInstanceId;
        internal bool m_destroyed;

        public string name { get; set; }

        public int GetInstanceID() => m_instanceId;

        /// <summary>Destroys at once: OnDisable and OnDestroy run, and the object then compares equal to null.</summary>
        public static void Destroy(Object obj)
        {
            // Unity only marks the object here and destroys it after the current Update loop; this
            // stub runs OnDisable and OnDestroy during the call.
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && c) c.gameObject.RemoveComponent(c);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_destroyed, bNull = b is null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => obj != null;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && this == null;
        public override int GetHashCode() => m_instanceId;
        /// <summary>
        /// Gives the name alone, where Unity appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        bool m_awake;

        /// <summary>Awake the first time the component is active, then OnEnable when it is enabled.</summary>
        internal void Wake()
        {
            if (!m_awake)
            {
                m_awake = true;
                Send("Awake");
            }
            if (this is Behaviour b && b.enabled && this) Send("OnEnable");
        }

        /// <summary>Calls a Unity message (Awake, OnEnable, Update, ...) the way the host does: by name, any access.</summary>
        internal void Send(string message)
        {
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> s_all = new List<GameObject>();
        readonly List<Component> m_components = new List<Component>();
        bool m_activeSelf = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this, name = name };
            s_all.Add(this);
        }

        public Transform transform { get; }
        public bool activeInHierarchy => m_activeSelf && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            m_components.Add(component);
            if (activeInHierarchy) component.Wake();
            return component;
        }

        public T GetComponent<T>() where T : class => m_components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            var behaviours = Behaviours(this).ToList();
            m_activeSelf = value;
            if (was == activeInHierarchy) return;
            foreach (var b in behaviours)
                if (value) b.Wake();
                else if (b.enabled) b.Send("OnDisable");
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b && b.enabled && activeInHierarchy) c.Send("OnDisable");
            c.Send("OnDestroy");
            c.m_destroyed = true;
            m_components.Remove(c);
        }

        internal void DestroyTree()
        {
            if (m_destroyed) return;
            foreach (var child in s_all.Where(g => g.transform.parent == transform).ToList())
                child.DestroyTree();
            foreach (var c in m_components.ToList())
                RemoveComponent(c);
            m_destroyed = true;
            transform.m_destroyed = true;
            s_all.Remove(this);
        }

        static IEnumerable<Behaviour> Behaviours(GameObject root) =>
            root.m_components.OfType<Behaviour>()
                .Concat(s_all.Where(g => g.transform.parent == root.transform).SelectMany(Behaviours));

        /// <summary>Runs one frame of the host: Update, then LateUpdate, on every active and enabled behaviour.</summary>
        public static void RunFrame()
        {
            // No Start message is sent before a behaviour's first Update, unlike Unity.
            foreach (var message in new[] { "Update", "LateUpdate" })
                foreach (var b in s_all.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components.OfType<Behaviour>().ToList()))
                    if (b && b.enabled) b.Send(message);
            Time.frameCount++;
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        public Vector3 position { get; set; }
        public Vector3 forward { get; set; } = Vector3.forward;
        public Vector3 up { get; set; } = Vector3.up;

        public void SetParent(Transform newParent) => parent = newParent;
    }
}
