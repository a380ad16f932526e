using System;
using System.Collections.Generic;
using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// A feed of items that listeners connect to.
    /// </summary>
    public class EventFeed<T>
    {
        readonly List<Action<T>> m_listeners = new List<Action<T>>();

        public void Connect(Action<T> listener) => m_listeners.Add(listener);

        public void Disconnect(Action<T> listener) => m_listeners.Remove(listener);

        public void Raise(T item)
        {
            foreach (var listener in m_listeners.ToArray())
                listener(item);
        }
    }

    /// <summary>
    /// Connects debug drawing to feeds of the game, and drops the connections when cleared.
    /// </summary>
    public class DebugDrawingSystem
    {
        public static readonly DebugDrawingSystem Instance = new DebugDrawingSystem();

        List<Action> m_disconnects;

        public void InitializeIfEmpty()
        {
            m_disconnects ??= new List<Action>();
        }

        public void AddConnection<T>(EventFeed<T> feed, Action<T> listener)
        {
            feed.Connect(listener);
            m_disconnects.Add(() => feed.Disconnect(listener));
        }

        public void Clear()
        {
            foreach (var disconnect in m_disconnects)
                disconnect();
            m_disconnects.Clear();
        }
    }

    /// <summary>
    /// Short-lived 3D markers for the debug view to draw.
    /// </summary>
    public class KineticDrawingSystem
    {
        public static readonly KineticDrawingSystem Instance = new KineticDrawingSystem();

        readonly List<(Vector3 position, Color color)> m_markers = new List<(Vector3, Color)>();

        public IReadOnlyList<(Vector3 position, Color color)> Markers => m_markers;

        public void PushFlash3DMarker(Vector3 position, Color color)
        {
            m_markers.Add((position, color));
        }
    }
}
