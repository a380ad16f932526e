using Moon.Wwise.MoonWwiseTypes;
using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// Listener that can be registered again through ICanReregister.
    /// </summary>
    public class SoundListener : SoundHost, ICanReregister
    {
        /// <summary>
        /// Public so code can set it, but hidden in the Inspector.
        /// </summary>
        [HideInInspector]
        public Vector3 PositionOffset;

        public void Reregister() { }

        /// <summary>
        /// Overridden here, so a listener can report a position different from the base host's.
        /// </summary>
        public override Vector3 Position { get; }

        protected override void OnEnable() { }

        /// <summary>
        /// Static, so it affects every listener at once.
        /// </summary>
        public static void ResetTracking() { }

        public override void OnDrawGizmos() { }
    }
}
