/// <summary>
/// Caches a byte array's MurmurHash2 by reference: GetHash rehashes only for a different array
/// instance, and IsSet treats a zero hash as unset.
/// </summary>
public struct CachedByteArrayHash
{
    private byte[] m_lastTarget;

    private uint m_hash;

    public bool IsSet => m_hash != 0u;

    public bool HasTarget => m_lastTarget != null;

    public uint GetHash(byte[] byteArray)
    {
        if (byteArray != m_lastTarget)
        {
            m_hash = MurmurHash2.Hash(byteArray);
            m_lastTarget = byteArray;
        }
        return m_hash;
    }
}
