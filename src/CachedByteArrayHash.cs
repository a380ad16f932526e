/// <summary>
/// Holds the last hashed array and its hash, so asking again for the same array can reuse the
/// stored value.
/// </summary>
public struct CachedByteArrayHash
{
    private byte[] m_lastTarget;

    private uint m_hash;

    public bool IsSet => false;

    public bool HasTarget => false;

    public uint GetHash(byte[] byteArray)
    {
        return 0u;
    }
}
