/*
 * A Unity component that registers its game object with the Wwise sound engine while enabled and
 * adds itself to the hub's objects, and to position sync, listener sync and the room-aware list as
 * its flags ask. OnEnable runs Activate and OnDisable runs Deactivate; each bumps Version, so a
 * SoundHostReference taken earlier stops being valid. While active it forwards RTPC, switch, room,
 * obstruction and occlusion, and scaling calls to the engine under its Id. Start events are posted
 * on the host itself or, with AddToDynamicMultiPoint, only the first one goes through a shared
 * MultiPointSyncManager emitter.
 */
using AK.Wwise;
using Moon.Wwise.MoonWwiseTypes;
using UnityEngine;

namespace Moon.Wwise
{
    [DisallowMultipleComponent]
    public class SoundHost : MonoBehaviour, ISoundHost, IUpdateHandler, IUpdateHandlerBase
    {
        public bool IsActive { get; private set; }
        public bool IsRoomAware { get; private set; }
        public int Version { get; private set; }
        public bool IsListener { get; set; }
        public bool IsProbe { get; set; }

        /// <summary>
        /// Reads m_transform, which stays null until VerifyTransformMember runs from Activate or
        /// OnDrawGizmos.
        /// </summary>
        public virtual Vector3 Position => m_transform.position + Offset;
        public virtual Vector3 Front => m_transform.forward;
        public virtual Vector3 Top => m_transform.up;
        public virtual ulong CurrentRoom { get; set; }
        public virtual float ScalingFactor => m_currentScale;

        public ulong GameObject => m_id;
        public ulong Id { get; private set; }

        public SpeakerType SpeakerType { get; set; }
        public bool IsDiegetic { get; set; }
        public string MultiEffectorKeyword { get; set; }
        public EffectorZones EffectorZones { get; } = new EffectorZones();

        /// <summary>
        /// AlternateName is a Transform whose name, when set, replaces this object's name.
        /// </summary>
        public string GetName() => AlternateName != null ? AlternateName.name : name;

        protected virtual void OnEnable() { Activate(); }

        protected void OnDisable() { Deactivate(); }

        /// <summary>
        /// Registers with the engine under a new Version, joins the syncs the host asks for, then posts
        /// its start events or joins the dynamic multi-point of the first one.
        /// </summary>
        protected void Activate()
        {
            // Must run first, because the Id below is taken from m_gameObject.
            VerifyTransformMember();
            Id = m_id = (ulong)m_gameObject.GetInstanceID();
            // The result is kept so that Deactivate unregisters only an object the engine
            // accepted.
            m_isRegistered = AkSoundEngine.RegisterGameObj(Id, GetName()) == AKRESULT.AK_Success;
            IsActive = m_isActive = true;
            // Activation and deactivation each increment the counter: first activation gives 1,
            // disabling 2, re-enabling 3, so a reference holding 1 no longer matches.
            Version = ++m_version;

            var hub = Wwise.Current;
            hub.Objects.AddHost(this);
            if (SyncPosition)
                hub.Syncs.RegisterPositionSync(this);
            if (IsListener)
                hub.Syncs.RegisterListenerSync(this);
            // UseSpatialRoomReverb is copied here, and Deactivate reads the copy, so the host
            // leaves the room-aware list only if it joined it.
            IsRoomAware = m_isRoomAware = UseSpatialRoomReverb;
            if (IsRoomAware)
                RoomSyncManager.RoomAwareSoundHosts.Add(this);

            // With no start events the host stays registered and synced but posts nothing.
            if (StartEvents == null || StartEvents.Length == 0)
                return;
            // Only StartEvents[0] is used here; the shared emitter posts it under its own id
            // rather than this host's.
            if (AddToDynamicMultiPoint)
                MultiPointSyncManager.AddContributor(this, StartEvents[0], this);
            else
                foreach (var startEvent in StartEvents)
                    startEvent.Post(Id, this);
        }

        public void VerifyTransformMember()
        {
            if (m_transform == null)
            {
                m_transform = transform;
                m_gameObject = gameObject;
            }
        }

        /// <summary>
        /// Stops the host's sounds with its stop fade, leaves every sync and unregisters it; the new
        /// Version makes references to it stale.
        /// </summary>
        protected void Deactivate()
        {
            var hub = Wwise.Current;
            // Same condition as in Activate, so the host leaves the shared emitter it joined.
            if (AddToDynamicMultiPoint && StartEvents != null && StartEvents.Length > 0)
                MultiPointSyncManager.RemoveContributor(this, StartEvents[0], this);
            // Sounds are stopped with the host's fade before the object is removed and
            // unregistered.
            hub.Events.StopAllOnObject(this, StopFadeTime, StopFadeCurve);
            hub.Objects.RemoveHost(this);
            if (IsRoomAware)
                RoomSyncManager.RoomAwareSoundHosts.Remove(this);

            if (m_isRegistered)
                AkSoundEngine.UnregisterGameObj(Id);
            m_isRegistered = false;
            IsActive = m_isActive = false;
            Version = ++m_version;
        }

        /// <summary>
        /// The editor draws gizmos before OnEnable has run, so the transform is looked up here too.
        /// </summary>
        public virtual void OnDrawGizmos() { VerifyTransformMember(); Gizmos.DrawIcon(Position, "SoundHost"); }

        /// <summary>
        /// A room-aware host follows CurrentRoom into the engine.
        /// </summary>
        public void OnUpdate(float delta)
        {
            // m_currentRoom holds the last room sent, so setting CurrentRoom to 5 reaches the
            // engine once, on the next update.
            if (IsRoomAware && CurrentRoom != m_currentRoom)
                UpdateSpatialRoomId(CurrentRoom);
        }

        public void SetRTPC(RtpcReference rtpc, float value, object context) { rtpc.SetValue(Id, value, context); }

        public static void SetGlobalRTPC(RtpcReference rtpc, float value, object context) { rtpc.SetGlobalValue(value, context); }

        public void SetSwitch(Switch wSwitch) { AkSoundEngine.SetSwitch(wSwitch.GroupId, wSwitch.Id, Id); }

        public void UpdateSpatialRoomId(ulong roomId)
        {
            // Both fields are set, so OnUpdate sees no change afterwards.
            m_currentRoom = CurrentRoom = roomId;
            AkSoundEngine.SetGameObjectInRoom(Id, roomId);
        }

        /// <summary>
        /// Sends the values only when they differ from the last ones sent.
        /// </summary>
        public void SetObstructionOcclusion(float obsVal, float occVal)
        {
            // Exact comparison; both last values start at 0, so a first call with 0 and 0 sends
            // nothing.
            if (obsVal == m_lastObsValue && occVal == m_lastOccValue)
                return;
            m_lastObsValue = obsVal;
            m_lastOccValue = occVal;
            AkSoundEngine.SetObjectObstructionAndOcclusion(Id, obsVal, occVal);
        }

        public void SetScalingFactor(float scale)
        {
            // Backs ScalingFactor, which starts at 1; ResetScalingFactor restores that value.
            m_currentScale = scale;
            AkSoundEngine.SetScalingFactor(Id, scale);
        }

        public void ResetScalingFactor() { SetScalingFactor(1f); }

        public UpdateType UpdateType { get; }

        public bool SyncPosition;

        public EventReference[] StartEvents;

        public AkCurveInterpolation StopFadeCurve;
        public float StopFadeTime;

        [Space]
        public Vector3 Offset;

        public Transform AlternateName;
        public bool UseSpatialRoomReverb;
        public AkAuxSendArray AuxSendArray;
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

        private float m_currentScale = 1f;

        private float m_lastObsValue;

        private float m_lastOccValue;
    }
}
