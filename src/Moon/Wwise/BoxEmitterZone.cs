using System.Collections.Generic;
using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// An emitter zone shaped as a box of Size around its GameObject's position. It keeps the hosts
    /// inside it with their last distances from its centre.
    /// </summary>
    public class BoxEmitterZone : AudioEmitterZone
    {
        public Vector3 Size = Vector3.one;

        public readonly Dictionary<ISoundHost, Vector3> Inside = new Dictionary<ISoundHost, Vector3>();

        public override void OnEmitterEnteredZone(ISoundHost host) { Inside[host] = default; }
        public override void OnEmitterExitsZone(ISoundHost host) { Inside.Remove(host); }
        public override void OnEmitterUpdate(ISoundHost host, Vector3 distances, bool hasPositionChanged) { Inside[host] = distances; }
        public override Bounds Bounds() => new Bounds(transform.position, Size);
        public override Vector3[] Points() => Corners(Bounds());

        /// <summary>
        /// The eight corners of a box.
        /// </summary>
        public static Vector3[] Corners(Bounds bounds)
        {
            var half = bounds.size * 0.5f;
            var points = new Vector3[8];
            for (int i = 0; i < points.Length; i++)
                points[i] = bounds.center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
            return points;
        }
    }
}
