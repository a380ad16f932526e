/*
 * Forwards each of the four hashing overloads, a reader plus size or a byte array, with or without
 * a seed, to the MurmurHash2 class in the Moon.Wwise namespace; this class computes nothing
 * itself.
 */
using System.IO;

public class MurmurHash2
{
    private const uint Multiplier = 1540483477u;

    private const int Shift = 24;

    public static uint Hash(BinaryReader reader, int size)
    {
        return Moon.Wwise.MurmurHash2.Hash(reader, size);
    }

    public static uint Hash(byte[] data)
    {
        return Moon.Wwise.MurmurHash2.Hash(data);
    }

    public static uint Hash(BinaryReader reader, int size, uint seed)
    {
        return Moon.Wwise.MurmurHash2.Hash(reader, size, seed);
    }

    public static uint Hash(byte[] data, uint seed)
    {
        return Moon.Wwise.MurmurHash2.Hash(data, seed);
    }
}
