/*
 * Converts a string to GZip-compressed UTF-8 bytes and back.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CardStuff.Utils
{
    public static class ZipUtils
    {
        public static byte[] Zip(string str)
        {
            using var msi = new MemoryStream(Encoding.UTF8.GetBytes(str));
            using var mso = new MemoryStream();
            // The GZip stream must be disposed before ToArray, since disposal writes the remaining
            // compressed data and the footer; ToArray still works on the closed memory stream.
            using (var gs = new GZipStream(mso, CompressionMode.Compress))
            {
                msi.CopyTo(gs);
            }

            return mso.ToArray();
        }

        public static string Unzip(byte[] bytes)
        {
            using var msi = new MemoryStream(bytes);
            using var mso = new MemoryStream();
            using (var gs = new GZipStream(msi, CompressionMode.Decompress))
            {
                gs.CopyTo(mso);
            }

            return Encoding.UTF8.GetString(mso.ToArray());
        }
    }
}
