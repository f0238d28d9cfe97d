/*
 * Round-trips strings through UTF-8 and gzip for compact byte storage; Unzip reverses Zip.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
namespace CardStuff.Utils;


public static class ZipUtils
{
    public static byte[] Zip(string str)
    {
        var bytes = Encoding.UTF8.GetBytes(str);
        using (var msi = new MemoryStream(bytes))
        {
            using (var mso = new MemoryStream())
            {
                // The GZipStream must be disposed before mso.ToArray so its last block and footer
                // get written. MemoryStream.ToArray still works after the stream is closed.
                using (var gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    msi.CopyTo(gs);
                }
                return mso.ToArray();
            }
        }
    }

    public static string Unzip(byte[] bytes)
    {
        using (var msi = new MemoryStream(bytes))
        {
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(msi, CompressionMode.Decompress))
                {
                    gs.CopyTo(mso);
                }
                return Encoding.UTF8.GetString(mso.ToArray());
            }
        }
    }
}
