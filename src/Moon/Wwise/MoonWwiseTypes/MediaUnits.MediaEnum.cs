namespace Moon.Wwise.MoonWwiseTypes
{
	using System;
	using Implementations;
	using UnityEngine;

	using WwiseGuid = System.Guid;
	using SerializedGuid = SerializableGuid;


	[Serializable]
	public abstract class MediaEnumReference : MediaItemReference
	{
		[SerializeField] SerializedGuid m_mediaGroupGuid;

		[NonSerialized] SerializedGuid? m_groupIdCachedFor;
		[NonSerialized] uint m_groupShortId;

		[HideInInspector] public byte[] groupGuid; // Legacy/Obsolete


		public abstract WwiseObjectType WwiseObjectGroupType { get; }

		public bool IsGroupSet { get; private set; }

		public WwiseGuid GroupGuid => GroupSerializedGuid;

		public SerializedGuid GroupSerializedGuid
		{
			get => m_mediaGroupGuid; set => m_mediaGroupGuid = value;
		}


		public override bool IsValid()
		{
			return IsSet && IsGroupSet;
		}

		public bool IsGroupShortIdStale()
		{
			return IsGroupSet && m_mediaGroupGuid != m_groupIdCachedFor;
		}

		public string GetGroupName()
		{
			return AkSoundEngine.GetIDToString(GetGroupId(this));
		}

		public uint GetGroupId(object ctx)
		{
			return GetGroupIdInternal(ctx);
		}

		public uint GetGroupIdInternal(object ctx, bool validate = true)
		{
			if (IsGroupShortIdStale())
			{
				m_groupShortId = this.GetShortID(ctx, GroupGuid) ?? 0;

				if (validate && m_groupShortId == 0)
					Error.Id_NotFound_Name(this, GroupGuid, ctx);

				m_groupIdCachedFor = m_mediaGroupGuid;
			}

			return m_groupShortId;
		}

		public override string ToString()
		{
			return $"{GetType().Name}{(IsValid() ? ":" + GetName() : "")}";
		}

		public override void OnAfterDeserialize()
		{
			base.OnAfterDeserialize();

			IsGroupSet = m_mediaGroupGuid.IsSet();
			// Legacy/Obsolete
			if (!IsGroupSet && groupGuid is { Length: 16 })
			{
				GroupSerializedGuid = new Guid(groupGuid);
				IsGroupSet = true;
				groupGuid = null;
			}
		}
	}



	[Serializable]
	public abstract class MediaItemReference : IEquatable<MediaItemReference>, ISerializationCallbackReceiver
	{
		[SerializeField] SerializedGuid m_mediaItemGuid;

		[NonSerialized] SerializedGuid? m_idCachedFor;
		[NonSerialized] uint m_shortId;

		[HideInInspector] public byte[] valueGuid; // Legacy/Obsolete


		public abstract WwiseObjectType WwiseObjectType { get; }

		public bool IsSet { get; private set; }

		public Guid Guid => SerializedGuid;

		public string Name => Ak.Wwise.Manifest.WwiseMediaLookup.GetName(Guid);

		public SerializedGuid SerializedGuid
		{
			get => m_mediaItemGuid;
			set => m_mediaItemGuid = value;
		}


		public virtual bool IsValid()
		{
			return IsSet;
		}

		public virtual string GetName()
		{
			return AkSoundEngine.GetIDToString(GetId(this));
		}


		public bool IsShortIdStale()
		{
			return IsSet && m_mediaItemGuid != m_idCachedFor;
		}

		public uint GetId(object ctx)
		{
			return GetIdInternal(ctx);
		}

		protected uint GetIdInternal(object ctx, bool validate = true)
		{
			if (IsShortIdStale())
			{
				m_shortId = this.GetShortID(ctx, Guid) ?? 0;

				if (validate && m_shortId == 0)
					Error.Id_NotFound_Name(this, Guid, ctx);

				m_idCachedFor = m_mediaItemGuid;
			}

			return m_shortId;
		}


		public void Verify(AKRESULT result)
		{
#if MOON_WWISE_NO_VERIFY
			return;
#else
			Error.Verify_ResultOfCall_Got_AKRESULT(this, result);
#endif
		}

		public override string ToString()
		{
			return $"{GetType().Name}{(IsValid() ? ":" + GetName() : "")}";
		}


		public bool Equals(MediaItemReference other)
		{
			return other != null && SerializedGuid == other.SerializedGuid;
		}

		public virtual void OnBeforeSerialize() { }

		public virtual void OnAfterDeserialize()
		{
			IsSet = SerializedGuid.IsSet();
			// Legacy/Obsolete
			if (!IsSet && valueGuid is { Length: 16 })
			{
				SerializedGuid = new Guid(valueGuid);
				IsSet = true;
				valueGuid = null;
			}
		}
	}
}
