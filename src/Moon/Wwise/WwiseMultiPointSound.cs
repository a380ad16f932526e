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
    }

    protected override void OnEnable()
    {
    }

    private void Initialize()
    {
    }

    private void UpdatePositionArray(bool addRootAsPosition = true)
    {
    }

    public void AddPosition(Transform transformToAdd, bool addRootAsPosition = true)
    {
    }

    public void RemovePosition(Transform transformToRemove, bool keepRootAsPosition)
    {
    }

    public void SetPositions()
    {
    }

    public override void OnDrawGizmos()
    {
    }

    /// <summary>
    /// When set, this object's own transform is counted as one of the sound's points alongside
    /// PointTransforms.
    /// </summary>
    public bool AddRootPositionAsPoint;

    [Tooltip(
        "Multi-direction = The sound comes from multiple directions, and the \"points\" are not additive (e.g. a body of water).\nMulti-sources = Each \"point\" is a separate sound source (e.g. multiple torches). The effect is additive,so it can result in overloads, just like multiple point sources.\nSingle-source = The sound is collapsed into a single point source (this is almost never used).")]
    public AkMultiPositionType RoomTonePositionType;

    public List<Transform> PointTransforms;

    /// <summary>
    /// Position array handed to Wwise; m_isDestroyed marks the object as torn down.
    /// </summary>
    private AkPositionArray m_positionArray;

    private bool m_isDestroyed;
}
