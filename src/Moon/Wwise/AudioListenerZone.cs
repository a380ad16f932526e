/*
 * Base for a scene component marking a listener zone, with the same Version and IsActive lifecycle
 * as the emitter zone: enabling raises Version, sets IsActive and registers with the current hub's
 * syncs, and disabling raises Version and clears IsActive. Its exit callback also takes a
 * forceReset flag, and ResetAdditionalTracking lets a subclass clear its own per-listener state
 * when a listener's tracking is reset.
 */
using UnityEngine;

namespace Moon.Wwise
{
    public abstract class AudioListenerZone : MonoBehaviour
    {
        public long Version { get; private set; }

        public bool IsActive { get; private set; }

        /// <summary>
        /// Null unless a subclass overrides it with label text.
        /// </summary>
        public virtual string GizmoText
        {
            get { return null; }
        }

        /// <summary>
        /// Each change of state takes a new Version, so references taken before it turn invalid.
        /// </summary>
        protected void OnEnable()
        {
            Version++;
            IsActive = true;
            Wwise.Current.Syncs.RegisterListenerZoneSync(this);
        }

        protected void OnDisable()
        {
            Version++;
            IsActive = false;
        }

        public abstract void OnListenerEnteredZone(ISoundHost listener);
        public abstract void OnListenerExitsZone(ISoundHost listener, bool forceReset);
        public abstract void OnListenerUpdateZone(ISoundHost listener, Vector3 distances, bool hasPositionChanged);
        public abstract void ResetAdditionalTracking();
        public abstract Bounds Bounds();
        public abstract Vector3[] Points();
    }
}
