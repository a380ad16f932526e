// Stand-in for the Wwise sound engine: game objects that sound from several positions at once.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class AkSoundEngine
{
    static readonly Dictionary<ulong, (Vector3[] positions, AkMultiPositionType type)> s_multiPositions =
        new Dictionary<ulong, (Vector3[], AkMultiPositionType)>();

    /// <summary>Replaces the object's positions with the first count entries of the array.</summary>
    public static AKRESULT SetMultiplePositions(ulong gameObject, AkPositionArray positions, ushort count, AkMultiPositionType type)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!IsKnownObject(gameObject)) return AKRESULT.AK_IDNotFound;
        var points = Enumerable.Range(0, count).Select(i => positions[i].position).ToArray();
        s_multiPositions[gameObject] = (points, type);
        Write($"SetMultiplePositions {gameObject} {type} [{string.Join(", ", points)}]");
        return AKRESULT.AK_Success;
    }

    /// <summary>The positions last set for a registered game object, if any.</summary>
    public static (Vector3[] positions, AkMultiPositionType type)? GetMultiplePositions(ulong gameObject) =>
        IsKnownObject(gameObject) && s_multiPositions.TryGetValue(gameObject, out var p) ? p : null;
}
