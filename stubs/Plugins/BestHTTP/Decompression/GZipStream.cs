// Stand-in for the zlib part of the BestHTTP plug-in (BestHTTP.Decompression.Zlib.GZipStream),
// over System.IO.Compression.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace BestHTTP.Decompression.Zlib
{
    public class GZipStream
    {
        /// <summary>The UTF-8 bytes of the text, gzip-compressed.</summary>
        public static byte[] CompressString(string s)
        {
            var bytes = Encoding.UTF8.GetBytes(s);
            using (var output = new MemoryStream())
            {
                using (var gzip = new System.IO.Compression.GZipStream(output, CompressionLevel.Optimal))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return output.ToArray();
            }
        }
    }
}
