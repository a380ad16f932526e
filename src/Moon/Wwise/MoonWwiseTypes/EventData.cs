namespace Moon.Wwise.MoonWwiseTypes
{
	using Ak.Wwise.Manifest;

	/// <summary>
	/// What the manifest says of an event.
	/// </summary>
	public readonly struct EventData
	{
		public readonly MediaItemFlags Flags;

		public EventData(MediaItem item)
		{
			Flags = item.Flags;
		}

		public bool IsDialogue => Flags.HasFlag(MediaItemFlags.IsDialogue);
	}
}
