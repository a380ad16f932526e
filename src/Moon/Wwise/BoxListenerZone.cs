using System.Collections.Generic;
using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// A listener zone shaped as a box of Size around its GameObject's position. It keeps the
    /// listeners inside it with their last distances from its centre.
    /// </summary>
    public class BoxListenerZone : AudioListenerZone
    {
        public Vector3 Size = Vector3.one;

        public readonly Dictionary<ISoundHost, Vector3> Inside = new Dictionary<ISoundHost, Vector3>();

        public override void OnListenerEnteredZone(ISoundHost listener) { Inside[listener] = default; }
        public override void OnListenerExitsZone(ISoundHost listener, bool forceReset) { Inside.Remove(listener); }
        public override void OnListenerUpdateZone(ISoundHost listener, Vector3 distances, bool hasPositionChanged) { Inside[listener] = distances; }

        /// <summary>
        /// Nothing is kept beyond Inside.
        /// </summary>
        public override void ResetAdditionalTracking() { }
        public override Bounds Bounds() => new Bounds(transform.position, Size);
        public override Vector3[] Points() => BoxEmitterZone.Corners(Bounds());
    }
}
