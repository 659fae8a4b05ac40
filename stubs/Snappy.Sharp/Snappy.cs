// Replacement for Snappy.Sharp, which no package registry serves: its Snappy.Compress and Uncompress, handing on to Snappier.

namespace Snappy.Sharp
{
    public static class Snappy
    {
        public static byte[] Compress(byte[] data)
        {
            return Snappier.Snappy.CompressToArray(data);
        }

        public static byte[] Uncompress(byte[] data)
        {
            return Snappier.Snappy.DecompressToArray(data);
        }
    }
}
