using System.IO;

namespace Moon.Wwise
{
    public class MurmurHash2
    {
        /// <summary>
        /// Multiplier and shift of the standard MurmurHash2 mixing step; changing either gives
        /// hashes that no longer match other MurmurHash2 output.
        /// </summary>
        private const uint m = 0x5bd1e995;
        private const int r = 24;

        /// <summary>
        /// Hashes the next size bytes read from the reader, so the stream position moves.
        /// </summary>
        public static uint Hash(BinaryReader reader, int size)
        {
            return default;
        }

        public static uint Hash(byte[] data)
        {
            return default;
        }

        public static uint Hash(BinaryReader reader, int size, uint seed)
        {
            return default;
        }

        public static uint Hash(byte[] data, uint seed)
        {
            return default;
        }
    }
}
