using System.Collections.Generic;
using UnityEngine;

namespace Moon.Wwise;

/// <summary>
/// Emitter that plays one sound from several scene points; the points come from PointTransforms,
/// optionally plus this object's own transform.
/// </summary>
public class WwiseMultiPointSound : SoundHost
{
    private void Awake()
    {
    }

    private void OnDestroy()
    {
        m_isDestroyed = true;
    }

    /// <summary>
    /// Registers as a sound host, then sends the points as they are now.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Initialize();
        SetPositions();
    }

    private void Initialize()
    {
        VerifyTransformMember();
        UpdatePositionArray(AddRootPositionAsPoint);
    }

    /// <summary>
    /// Rebuilds the array from PointTransforms, the root first when addRootAsPosition is set; a new
    /// array is made only when the points outgrow it.
    /// </summary>
    private void UpdatePositionArray(bool addRootAsPosition = true)
    {
        var count = (uint)PointTransforms.Count + (addRootAsPosition ? 1u : 0u);
        if (m_positionArray == null || m_positionArray.Capacity < count)
            m_positionArray = new AkPositionArray(count);
        m_positionArray.Reset();
        if (addRootAsPosition)
            m_positionArray.Add(Position, Front, Top);
        foreach (var point in PointTransforms)
            m_positionArray.Add(point.position, point.forward, point.up);
    }

    public void AddPosition(Transform transformToAdd, bool addRootAsPosition = true)
    {
        PointTransforms.Add(transformToAdd);
        UpdatePositionArray(addRootAsPosition);
        SetPositions();
    }

    public void RemovePosition(Transform transformToRemove, bool keepRootAsPosition)
    {
        PointTransforms.Remove(transformToRemove);
        UpdatePositionArray(keepRootAsPosition);
        SetPositions();
    }

    /// <summary>
    /// Sends every point as one array; a destroyed object sends nothing.
    /// </summary>
    public void SetPositions()
    {
        if (!m_isDestroyed)
            AkSoundEngine.SetMultiplePositions(Id, m_positionArray, (ushort)m_positionArray.Count, RoomTonePositionType);
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        foreach (var point in PointTransforms)
            Gizmos.DrawIcon(point.position, "WwiseMultiPointSound");
    }

    /// <summary>
    /// When set, this object's own transform is counted as one of the sound's points alongside
    /// PointTransforms.
    /// </summary>
    public bool AddRootPositionAsPoint;

    [Tooltip(
        "Multi-direction = The sound comes from multiple directions, and the \"points\" are not additive (e.g. a body of water).\nMulti-sources = Each \"point\" is a separate sound source (e.g. multiple torches). The effect is additive,so it can result in overloads, just like multiple point sources.\nSingle-source = The sound is collapsed into a single point source (this is almost never used).")]
    public AkMultiPositionType RoomTonePositionType;

    /// <summary>
    /// Starts empty, as the serialized list of a new component does.
    /// </summary>
    public List<Transform> PointTransforms = new List<Transform>();

    /// <summary>
    /// Position array handed to Wwise; m_isDestroyed marks the object as torn down.
    /// </summary>
    private AkPositionArray m_positionArray;

    private bool m_isDestroyed;
}
