namespace Moon.Wwise.MoonWwiseTypes
{
	using Ak.Wwise.Manifest;

	/// <summary>
	/// What the manifest says of an event.
	/// </summary>
	public readonly struct EventData
	{
		public readonly MediaItemFlags Flags;
		public readonly float? MaxAttenuationRadius;

		public EventData(MediaItem item)
		{
			Flags = item.Flags;
			MaxAttenuationRadius = item.MaxAttenuationRadius;
		}

		public bool IsDialogue => Flags.HasFlag(MediaItemFlags.IsDialogue);
	}
}
