// Stand-in for UnityEngine.Texture, Texture2D and TextureFormat (image assets). No pixels are
// decoded: a texture reads its size from the image header.
namespace UnityEngine
{
    /// <summary>Base class of texture assets.</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    /// <summary>The pixel layout of a texture.</summary>
    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    /// <summary>A 2D image texture.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Loads PNG or JPEG bytes and takes the image's size, as Unity does. Bytes that are not a
        /// PNG or JPEG image return false and leave Unity's 8x8 error texture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !(ReadPngSize(data, out w, out h) || ReadJpegSize(data, out w, out h)))
            {
                width = 8;
                height = 8;
                return false;
            }
            width = w;
            height = h;
            return true;
        }

        private static bool ReadPngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (d[i] != signature[i])
                {
                    return false;
                }
            }
            // The first chunk must be IHDR: width and height are big-endian at offsets 16 and 20.
            if (d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R')
            {
                return false;
            }
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return w > 0 && h > 0;
        }

        private static bool ReadJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return false;
            }
            int pos = 2;
            while (pos + 4 <= d.Length)
            {
                if (d[pos] != 0xFF)
                {
                    return false;
                }
                byte marker = d[pos + 1];
                if (marker == 0xFF)
                {
                    pos++;
                    continue;
                }
                int length = (d[pos + 2] << 8) | d[pos + 3];
                // Start-of-frame markers (C0..CF except C4, C8, CC) carry height, then width.
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    if (pos + 9 > d.Length)
                    {
                        return false;
                    }
                    h = (d[pos + 5] << 8) | d[pos + 6];
                    w = (d[pos + 7] << 8) | d[pos + 8];
                    return w > 0 && h > 0;
                }
                if (length < 2)
                {
                    return false;
                }
                pos += 2 + length;
            }
            return false;
        }
    }
}
