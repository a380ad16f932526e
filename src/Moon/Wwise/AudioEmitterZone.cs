/*
 * Base for a scene component marking an emitter zone: subclasses supply bounds, points and the
 * enter, exit and update callbacks a zone processor invokes for sound hosts. Enabling raises
 * Version, sets IsActive and registers the zone with the current hub's syncs. Disabling only
 * raises Version and clears IsActive, which makes every AudioEmitterZoneReference taken earlier
 * report invalid.
 */
using UnityEngine;

namespace Moon.Wwise
{
    public abstract class AudioEmitterZone : MonoBehaviour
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
            Wwise.Current.Syncs.RegisterEmitterZoneSync(this);
        }

        protected void OnDisable()
        {
            Version++;
            IsActive = false;
        }

        public abstract void OnEmitterEnteredZone(ISoundHost host);
        public abstract void OnEmitterExitsZone(ISoundHost host);
        public abstract void OnEmitterUpdate(ISoundHost host, Vector3 distances, bool hasPositionChanged);
        public abstract Bounds Bounds();
        public abstract Vector3[] Points();
    }
}
