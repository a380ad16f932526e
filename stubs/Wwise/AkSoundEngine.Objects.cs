// Stand-in for the Wwise sound engine: per-object settings of sound hosts (rooms, obstruction, scaling).
using System.Collections.Generic;

public static partial class AkSoundEngine
{
    static readonly Dictionary<ulong, (ulong room, float obstruction, float occlusion, float scaling)> s_objectSettings =
        new Dictionary<ulong, (ulong, float, float, float)>();

    static AKRESULT SetObjectSetting(ulong gameObject, string line, System.Func<(ulong room, float obstruction, float occlusion, float scaling), (ulong, float, float, float)> change)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!IsKnownObject(gameObject)) return AKRESULT.AK_IDNotFound;
        s_objectSettings[gameObject] = change(s_objectSettings.TryGetValue(gameObject, out var current) ? current : (0, 0, 0, 1));
        Write(line);
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetGameObjectInRoom(ulong gameObject, ulong room) =>
        SetObjectSetting(gameObject, $"SetGameObjectInRoom {gameObject} -> room {room}", s => (room, s.obstruction, s.occlusion, s.scaling));

    public static AKRESULT SetObjectObstructionAndOcclusion(ulong gameObject, float obstruction, float occlusion) =>
        SetObjectSetting(gameObject, $"SetObjectObstructionAndOcclusion {gameObject} {obstruction}/{occlusion}", s => (s.room, obstruction, occlusion, s.scaling));

    /// <summary>
    /// Any factor is stored, zero or negative too; Wwise returns AK_InvalidParameter for a factor
    /// of 0 or below.
    /// </summary>
    public static AKRESULT SetScalingFactor(ulong gameObject, float scaling) =>
        SetObjectSetting(gameObject, $"SetScalingFactor {gameObject} {scaling}", s => (s.room, s.obstruction, s.occlusion, scaling));

    /// <summary>Room, obstruction, occlusion and scaling factor last set for a game object.</summary>
    public static (ulong room, float obstruction, float occlusion, float scaling)? GetObjectSettings(ulong gameObject) =>
        s_objectSettings.TryGetValue(gameObject, out var s) ? s : null;
}
