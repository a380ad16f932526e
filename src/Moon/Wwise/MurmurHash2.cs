/*
 * Computes the 32-bit MurmurHash2 of a byte array, or of bytes read from a BinaryReader, with a
 * seed that defaults to zero. Every overload ends in the array-and-seed version, so a reader's
 * bytes are hashed exactly as if passed as an array.
 */
using System.IO;

namespace Moon.Wwise
{
    public class MurmurHash2
    {
        private const uint m = 0x5bd1e995;
        private const int r = 24;

        public static uint Hash(BinaryReader reader, int size)
        {
            return Hash(reader.ReadBytes(size), 0u);
        }

        public static uint Hash(byte[] data)
        {
            return Hash(data, 0u);
        }

        public static uint Hash(BinaryReader reader, int size, uint seed)
        {
            return Hash(reader.ReadBytes(size), seed);
        }

        public static uint Hash(byte[] data, uint seed)
        {
            var length = data.Length;
            var h = seed ^ (uint)length;
            var i = 0;
            // Mixes each whole four-byte block, read little-endian; with 7 bytes one block is
            // mixed and i stops at 4.
            for (; length - i >= 4; i += 4)
            {
                var k = (uint)(data[i] | data[i + 1] << 8 | data[i + 2] << 16 | data[i + 3] << 24);
                k *= m;
                k ^= k >> r;
                k *= m;
                h = h * m ^ k;
            }
            // The zero to three leftover bytes fall through from highest to lowest, so case 3 also
            // runs cases 2 and 1.
            switch (length - i)
            {
                case 3: h ^= (uint)data[i + 2] << 16; goto case 2;
                case 2: h ^= (uint)data[i + 1] << 8; goto case 1;
                case 1: h ^= data[i]; h *= m; break;
            }
            h ^= h >> 13;
            h *= m;
            return h ^ h >> 15;
        }
    }
}
