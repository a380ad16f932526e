/*
 * Stores a Guid as its text so Unity can serialize it, converting both ways and comparing by that
 * text.
 */
namespace Moon.Wwise.MoonWwiseTypes
{
	using System;
	using UnityEngine;

	/// <summary>
	/// A Guid that Unity can serialize: kept as its text form.
	/// </summary>
	[Serializable]
	public struct SerializableGuid : IEquatable<SerializableGuid>
	{
		[SerializeField] string m_value;

		public SerializableGuid(Guid guid)
		{
			m_value = guid.ToString();
		}

		/// <summary>
		/// The default value has null text, and text that fails to parse converts to Guid.Empty, so
		/// both count as unset.
		/// </summary>
		public bool IsSet() => this != default(SerializableGuid) && (Guid)this != Guid.Empty;

		public static implicit operator Guid(SerializableGuid guid) => Guid.TryParse(guid.m_value, out var value) ? value : Guid.Empty;
		public static implicit operator SerializableGuid(Guid guid) => new SerializableGuid(guid);
		/// <summary>
		/// Compares the stored text, not the parsed Guid: text for the same Guid in another case or
		/// format compares unequal.
		/// </summary>
		public static bool operator ==(SerializableGuid a, SerializableGuid b) => a.m_value == b.m_value;
		public static bool operator !=(SerializableGuid a, SerializableGuid b) => a.m_value != b.m_value;
		public bool Equals(SerializableGuid other) => this == other;
		public override bool Equals(object obj) => obj is SerializableGuid other && this == other;
		public override int GetHashCode() => m_value?.GetHashCode() ?? 0;
		public override string ToString() => m_value;
	}
}
