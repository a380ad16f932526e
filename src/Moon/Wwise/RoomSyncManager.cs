/*
 * Shared list of room-aware hosts, filled and emptied by SoundHost.
 */
using System.Collections.Generic;

namespace Moon.Wwise
{
    public static class RoomSyncManager
    {
        public static List<SoundHost> RoomAwareSoundHosts = new List<SoundHost>();
    }
}
