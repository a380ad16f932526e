/*
 * Concrete serializable references to Wwise objects: each subclass names its object type and
 * inherits the cached GUID-to-short-ID lookup from MediaItemReference, and some add calls into
 * AkSoundEngine. Events post through PostEvent and return the playing ID, reporting a zero ID
 * through Error rather than throwing. Dialogue events resolve a path of argument IDs to one node
 * and play it through a dynamic sequence. States and switches resolve both a group ID and a value
 * ID before calling the engine, and RTPCs set a value on a given game object or on the default dev
 * sound host.
 */
namespace Moon.Wwise.MoonWwiseTypes
{
	using System;
	using System.Runtime.InteropServices;
	using Implementations;

#pragma warning disable IDE0060
	[Serializable]
	public class AcousticTextureReference : MediaItemReference
	{
		public override WwiseObjectType WwiseObjectType => WwiseObjectType.AcousticTexture;
	}

	[Serializable]
	public class AuxBusReference : MediaItemReference
	{
		public override WwiseObjectType WwiseObjectType => WwiseObjectType.AuxBus;
	}

	[Serializable]
	public class BankReference : MediaItemReference
	{
		public override WwiseObjectType WwiseObjectType => WwiseObjectType.Soundbank;
	}

	[Serializable]
	public class DialogueEventReference : EventReference
	{
		public override WwiseObjectType WwiseObjectType => WwiseObjectType.DialogueEvent;


		/// <summary>
		/// One scratch array per argument count, from one to five, handed to Util.MakeSequence with
		/// the matching tuple so those overloads need not allocate a new array on each call.
		/// </summary>
		static readonly uint[] s_tempSeqArgs1 = new[] { 0u };
		static readonly uint[] s_tempSeqArgs2 = new[] { 0u, 0u };
		static readonly uint[] s_tempSeqArgs3 = new[] { 0u, 0u, 0u };
		static readonly uint[] s_tempSeqArgs4 = new[] { 0u, 0u, 0u, 0u };
		static readonly uint[] s_tempSeqArgs5 = new[] { 0u, 0u, 0u, 0u, 0u };

		// Create a special overload for this to avoid pinning/gc of an array 
		public WwiseEventSystem.DialogueEventSoundHandle Post(ISoundHost gameObject, uint seqArgs, object context,
			int fadeTime = 0, AkCurveInterpolation fadeType = AkCurveInterpolation.AkCurveInterpolation_Linear, bool leaveSeqOpen = false)
		{
			return Post(gameObject, Util.MakeSequence(seqArgs, s_tempSeqArgs1), context, fadeTime, fadeType, leaveSeqOpen);
		}


		// Create a special overload for this to avoid pinning/gc of an array 
		public WwiseEventSystem.DialogueEventSoundHandle Post(ISoundHost gameObject, (uint, uint) seqArgs, object context,
			int fadeTime = 0, AkCurveInterpolation fadeType = AkCurveInterpolation.AkCurveInterpolation_Linear, bool leaveSeqOpen = false)
		{
			return Post(gameObject, Util.MakeSequence(seqArgs.Item1, seqArgs.Item2, s_tempSeqArgs2), context,
				fadeTime, fadeType, leaveSeqOpen);
		}


		// Create a special overload for this to avoid pinning/gc of an array 
		public WwiseEventSystem.DialogueEventSoundHandle Post(ISoundHost gameObject, (uint, uint, uint) seqArgs, object context,
			int fadeTime = 0, AkCurveInterpolation fadeType = AkCurveInterpolation.AkCurveInterpolation_Linear, bool leaveSeqOpen = false)
		{
			return Post(gameObject, Util.MakeSequence(
				seqArgs.Item1, seqArgs.Item2, seqArgs.Item3, s_tempSeqArgs3), context,
				fadeTime, fadeType, leaveSeqOpen);
		}

		// Create a special overload for this to avoid pinning/gc of an array 
		public WwiseEventSystem.DialogueEventSoundHandle Post(ISoundHost gameObject, (uint, uint, uint, uint) seqArgs, object context,
			int fadeTime = 0, AkCurveInterpolation fadeType = AkCurveInterpolation.AkCurveInterpolation_Linear, bool leaveSeqOpen = false)
		{
			return Post(gameObject, Util.MakeSequence(
				seqArgs.Item1, seqArgs.Item2, seqArgs.Item3, seqArgs.Item4, s_tempSeqArgs4), context,
				fadeTime, fadeType, leaveSeqOpen);
		}

		// Create a special overload for this to avoid pinning/gc of an array 
		public WwiseEventSystem.DialogueEventSoundHandle Post(ISoundHost gameObject, (uint, uint, uint, uint, uint) seqArgs, object context,
			int fadeTime = 0, AkCurveInterpolation fadeType = AkCurveInterpolation.AkCurveInterpolation_Linear, bool leaveSeqOpen = false)
		{
			return Post(gameObject, Util.MakeSequence(
				seqArgs.Item1, seqArgs.Item2, seqArgs.Item3, seqArgs.Item4, seqArgs.Item5, s_tempSeqArgs5), context,
				fadeTime, fadeType, leaveSeqOpen);
		}

		/// <summary>
		/// Shared path for every overload: a failed DynamicSequenceOpen is reported through Error,
		/// and no node is queued or played.
		/// </summary>
		WwiseEventSystem.DialogueEventSoundHandle Post(ISoundHost gameObject, uint[] seqArgs, object context,
			int fadeTime, AkCurveInterpolation fadeType, bool leaveSeqOpen = false)
		{
			// The whole array's length is passed as the argument count, so each tuple overload's
			// array size matches its tuple width, e.g. 3 for the three-value tuple.
			var nodeId = AkSoundEngine.ResolveDialogueEvent(GetIdInternal(context), seqArgs, (uint)seqArgs.Length);
			var id = AkSoundEngine.DynamicSequenceOpen(gameObject.Id);

			if (id == 0)
				Error.PostFailed_Context(this, context);
			else
			{
				// The playlist is locked only while the node is enqueued, and it is unlocked
				// before DynamicSequencePlay is called.
				var playlist = AkSoundEngine.DynamicSequenceLockPlaylist(id);
				playlist.Enqueue(nodeId);
				AkSoundEngine.DynamicSequenceUnlockPlaylist(id);
				AkSoundEngine.DynamicSequencePlay(id, fadeTime, fadeType);
			}

			// A handle is returned even after a failed open, in which case it carries sequence ID
			// 0.
			return new WwiseEventSystem.DialogueEventSoundHandle(gameObject, id, leaveSeqOpen);
		}
	}




	public static class EventReferenceExtensions
	{
		/// <summary>
		/// Posts with no callback flags and no callback, discarding the playing ID; a null host
		/// falls back to the default dev sound host.
		/// </summary>
		public static void FireAndForget(this EventReference eventReference,
			object context, [Optional] ISoundHost host)
		{
			if (host == null)
				eventReference.Post(Wwise.Current.DefaultDevSoundHost.Id, 0x0u, null, context);
			else
				eventReference.Post(host.Id, 0x0u, null, context);
		}
	}



	[Serializable]
	public class EventReference : MediaItemReference
	{
		public override WwiseObjectType WwiseObjectType => WwiseObjectType.Event;


		/// <summary>
		/// Shared unset instance; it is not deserialized, so IsSet stays false and IsValid returns
		/// false.
		/// </summary>
		public static readonly EventReference Empty = new EventReference();

		/// <summary>
		/// Falls back to None when the manifest has no media info for this GUID.
		/// </summary>
		public Ak.Wwise.Manifest.MediaItemFlags Flags => Data?.Flags ?? Ak.Wwise.Manifest.MediaItemFlags.None;

		/// <summary>
		/// A new EventData is built from the resolver lookup on every access; the result is null
		/// when the GUID is not found.
		/// </summary>
		public EventData? Data => Ak.Wwise.Manifest.WwiseMediaLookup.Resolver.GetMediaInfo(Guid) is { } item ? new EventData(item) : null;


		/// <summary>
		/// Passes zero flags and null for the callback, cookie and external sources, so no engine
		/// callbacks fire for this post.
		/// </summary>
		public uint Post(ulong gameObject, object context) // just fire and forget
		{
			// we can probably just forget this entirely... but it prevents doing useful things like
			// stopping playing the sound using the event id
			uint playingId = AkSoundEngine.PostEvent(GetIdInternal(context), gameObject, 0, null,
				null, 0, null, 0);

			VerifyPlayingID(playingId, context);

			return playingId;
		}

		/// <summary>
		/// Unwraps the CallbackFlags wrapper to its raw value and forwards to the uint overload.
		/// </summary>
		public uint Post(ulong gameObject, AK.Wwise.CallbackFlags flags,
			AkCallbackManager.EventCallback callback, object context, [Optional] object cookie)
		{
			return Post(gameObject, flags.value, callback, context, cookie);
		}

		public uint Post(ulong gameObject, uint flags,
			AkCallbackManager.EventCallback callback, object context, [Optional] object cookie)
		{
			uint playingId = AkSoundEngine.PostEvent(GetIdInternal(context), gameObject, flags, callback, cookie);

			VerifyPlayingID(playingId, context);

			return playingId;
		}

		/// <summary>
		/// Zero is treated as a failed post; it is reported, not thrown, and the caller still
		/// receives the zero ID.
		/// </summary>
		void VerifyPlayingID(uint playingId, object context)
		{
			if (playingId == 0)
				Error.PostFailed_Context(this, context);
		}
	}

	[Serializable]
	public class RtpcReference : MediaItemReference
	{
		public override WwiseObjectType WwiseObjectType => WwiseObjectType.GameParameter;


		/// <summary>
		/// Shared unset instance for fields that hold no parameter.
		/// </summary>
		public static readonly RtpcReference Empty = new RtpcReference();


		public void SetValue(ulong gameObject, float value, object context)
		{
			Verify(AkSoundEngine.SetRTPCValue(GetIdInternal(context), value, gameObject));
		}

		public void SetGlobalValue(float value, object context)
		{
			// The value is set on the default dev sound host's game object ID rather than through
			// a separate global call.
			Verify(AkSoundEngine.SetRTPCValue(GetIdInternal(context), value, Wwise.Current.DefaultDevSoundHost.Id));
		}
	}
#pragma warning restore IDE0060


	[Serializable]
	public class TriggerReference : MediaItemReference
	{
		public override WwiseObjectType WwiseObjectType => WwiseObjectType.Trigger;
	}

	[Serializable]
	public class StateReference : MediaEnumReference
	{
		public override WwiseObjectType WwiseObjectType => WwiseObjectType.State;
		public override WwiseObjectType WwiseObjectGroupType => WwiseObjectType.StateGroup;


		/// <summary>
		/// Shared unset instance for fields that hold no state.
		/// </summary>
		public static readonly StateReference Empty = new StateReference();


#pragma warning disable IDE0060
		// why are these are static methods Audiokinetic?
		public static void SetValueFast(uint id, uint groupId)
		{
#pragma warning restore IDE0060
			// The engine call takes the group first and the value second, the reverse of this
			// method's parameter order.
			AkSoundEngine.SetState(groupId, id);
		}

		public void SetValue(object context)
		{
			// Both IDs come from their own caches, so a lookup happens only when the matching GUID
			// has changed.
			var groupId = GetGroupIdInternal(context);
			SetValueFast(GetIdInternal(context), groupId);
		}

		public uint GetGroupsCurrentState(object context)
		{
			var groupId = GetGroupIdInternal(context);
			// Any result other than AK_Success throws an exception naming the group ID; on success
			// the group's current state ID is returned.
			var result = AkSoundEngine.GetState(groupId, out uint state);

			if (result != AKRESULT.AK_Success)
				throw new Exception($"Could not get state group {groupId} because: {result}");

			//If group has no value assigned it returns None
			return state;
		}
	}

	[Serializable]
	public class SwitchReference : MediaEnumReference
	{
		public override WwiseObjectType WwiseObjectType => WwiseObjectType.Switch;

		public override WwiseObjectType WwiseObjectGroupType => WwiseObjectType.SwitchGroup;


		/// <summary>
		/// Shared unset instance for fields that hold no switch.
		/// </summary>
		public static readonly SwitchReference Empty = new SwitchReference();


#pragma warning disable IDE0060
		public void SetValue(ulong gameObject, object context)
#pragma warning restore
		{
			// Verify reports a non-success result unless MOON_WWISE_NO_VERIFY is defined, in which
			// case the result is ignored.
			Verify(AkSoundEngine.SetSwitch(GetGroupIdInternal(context), GetIdInternal(context), gameObject));
		}
	}
}
