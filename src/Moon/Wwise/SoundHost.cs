using AK.Wwise;
using Moon.Wwise.MoonWwiseTypes;
using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// Only one per GameObject, because the host carries a single engine id and registration state.
    /// </summary>
    [DisallowMultipleComponent]
    public class SoundHost : MonoBehaviour, ISoundHost, IUpdateHandler, IUpdateHandlerBase
    {
        public bool IsActive { get; private set; }
        public bool IsRoomAware { get; private set; }
        public int Version { get; private set; }
        public bool IsListener { get; set; }
        public bool IsProbe { get; set; }

        public virtual Vector3 Position { get; }
        public virtual Vector3 Front { get; }
        public virtual Vector3 Top { get; }
        public virtual ulong CurrentRoom { get; set; }
        public virtual float ScalingFactor { get; }

        public ulong GameObject { get; }
        public ulong Id { get; private set; }

        public SpeakerType SpeakerType { get; set; }
        public bool IsDiegetic { get; set; }
        public string MultiEffectorKeyword { get; set; }
        public EffectorZones EffectorZones { get; } = new EffectorZones();

        public string GetName() => name;

        protected virtual void OnEnable() { }

        protected void OnDisable() { }

        protected void Activate() { }

        public void VerifyTransformMember() { }

        protected void Deactivate() { }

        public virtual void OnDrawGizmos() { }

        public void OnUpdate(float delta) { }

        public void SetRTPC(RtpcReference rtpc, float value, object context) { }

        public static void SetGlobalRTPC(RtpcReference rtpc, float value, object context) { }

        public void SetSwitch(Switch wSwitch) { }

        public void UpdateSpatialRoomId(ulong roomId) { }

        public void SetObstructionOcclusion(float obsVal, float occVal) { }

        public void SetScalingFactor(float scale) { }

        public void ResetScalingFactor() { }

        public UpdateType UpdateType { get; }

        public bool SyncPosition;

        /// <summary>
        /// With AddToDynamicMultiPoint set, the tooltip says only the first event is used.
        /// </summary>
        public EventReference[] StartEvents;

        public AkCurveInterpolation StopFadeCurve;
        public float StopFadeTime;

        /// <summary>
        /// Space only adds a gap above this field in the Inspector.
        /// </summary>
        [Space]
        public Vector3 Offset;

        public Transform AlternateName;
        public bool UseSpatialRoomReverb;
        public AkAuxSendArray AuxSendArray;
        /// <summary>
        /// Parts of this message are joined with no spaces, so words run together where the lines
        /// meet.
        /// </summary>
        [Tooltip("If this option is enabled, this sound host will attempt to join and existing multi-point" +
            "object and then turn itself off before posting the start events. If one does not exist, it will" +
            "create a new one. In this use-case, use only ONE start event. Additional events will be ignored.")]
        public bool AddToDynamicMultiPoint;

        private Transform m_transform;

        private GameObject m_gameObject;
        private bool m_isListener;
        private bool m_isActive;
        private bool m_isRoomAware;

        private int m_version;

        private bool m_isProbe;
        private bool m_isRegistered;
        private ulong m_id;
        private ulong m_currentRoom;

        private float m_currentScale;

        /// <summary>
        /// Last obstruction and occlusion values passed to SetObstructionOcclusion.
        /// </summary>
        private float m_lastObsValue;

        private float m_lastOccValue;
    }
}
