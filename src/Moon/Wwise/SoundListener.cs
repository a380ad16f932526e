/*
 * A SoundHost that always enables listener and position sync on enable and reports its transform
 * plus Offset plus PositionOffset; Reregister runs Deactivate then Activate, which also bumps
 * Version twice.
 */
using Moon.Wwise.MoonWwiseTypes;
using UnityEngine;

namespace Moon.Wwise
{
    public class SoundListener : SoundHost, ICanReregister
    {
        [HideInInspector]
        public Vector3 PositionOffset;

        public void Reregister() { Deactivate(); Activate(); }

        public override Vector3 Position => base.Position + PositionOffset;

        protected override void OnEnable() { IsListener = SyncPosition = true; base.OnEnable(); }

        public static void ResetTracking() { Wwise.Current.Syncs.ListenerSyncProcessor.ReregisterAudioListeners(); }

        public override void OnDrawGizmos() { VerifyTransformMember(); Gizmos.DrawIcon(Position, "SoundListener"); }
    }
}
