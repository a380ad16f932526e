namespace Moon.Wwise.MoonWwiseTypes.Implementations
{
	using System;
	using Ak.Wwise.Manifest;

	/// <summary>
	/// Error reports of the media references, written to the Wwise error log.
	/// </summary>
	public static class Error
	{
		/// <summary>
		/// The context goes to the log as its object, not into the text: a reference as its own
		/// context would resolve itself again to print its name.
		/// </summary>
		public static void Id_NotFound_Name(MediaItemReference reference, Guid guid, object context)
		{
			Wwise.LogError($"[Wwise] {reference.GetType().Name}: no short id found for {guid}", context as UnityEngine.Object);
		}

		public static void Verify_ResultOfCall_Got_AKRESULT(MediaItemReference reference, AKRESULT result)
		{
			if (result != AKRESULT.AK_Success)
				Wwise.LogError($"[Wwise] {reference}: call failed with {result}");
		}

		public static void PostFailed_Context(MediaItemReference reference, object context)
		{
			Wwise.LogError($"[Wwise] {reference}: post failed (context: {context})");
		}
	}

	public static class MediaItemReferenceExtensions
	{
		/// <summary>
		/// The short id of a guid from the media lookup; null when the lookup does not know it.
		/// </summary>
		public static uint? GetShortID(this MediaItemReference reference, object context, Guid guid)
		{
			var id = WwiseMediaLookup.GetShortId(guid);
			return id == 0 ? null : id;
		}
	}

	public static class Util
	{
		public static uint[] MakeSequence(uint a, uint[] target)
		{
			target[0] = a;
			return target;
		}

		public static uint[] MakeSequence(uint a, uint b, uint[] target)
		{
			target[1] = b;
			return MakeSequence(a, target);
		}

		public static uint[] MakeSequence(uint a, uint b, uint c, uint[] target)
		{
			target[2] = c;
			return MakeSequence(a, b, target);
		}

		public static uint[] MakeSequence(uint a, uint b, uint c, uint d, uint[] target)
		{
			target[3] = d;
			return MakeSequence(a, b, c, target);
		}

		public static uint[] MakeSequence(uint a, uint b, uint c, uint d, uint e, uint[] target)
		{
			target[4] = e;
			return MakeSequence(a, b, c, d, target);
		}
	}
}
