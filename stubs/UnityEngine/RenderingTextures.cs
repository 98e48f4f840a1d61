// Stand-in for Unity's textures and sprites (Texture, Texture2D, TextureFormat, Sprite, Graphics), plain: a Texture2D keeps its pixels and the bytes it was loaded from, so PNG save and load round-trip; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        BGRA32 = 14
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color32[] m_Pixels;
        private byte[] m_LoadedPng;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The format and mipChain arguments are ignored here, whereas Unity keeps the format and
        /// allocates mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture dimensions must not be negative");
            base.width = width;
            base.height = height;
            name = "";
        }

        private Color32[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != width * height) m_Pixels = new Color32[width * height];
                return m_Pixels;
            }
        }

        /// <summary>Nothing is ever drawn here, so the active render target reads as opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var pixels = Pixels;
            var black = new Color32(0, 0, 0, 255);
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height) continue;
                    pixels[ty * width + tx] = black;
                }
            }
            m_LoadedPng = null;
        }

        public void Apply() => Apply(true, false);

        /// <summary>
        /// Apply does nothing in this stub, whereas Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Reinitialize(int width, int height)
        {
            base.width = width;
            base.height = height;
            m_Pixels = null;
            m_LoadedPng = null;
            return true;
        }

        public bool LoadImage(byte[] data) => LoadImage(data, false);

        /// <summary>Reads the size from a PNG or JPEG header and resizes to it; a PNG's bytes are kept so encoding it again gives them back.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            // Only the header is read, so the pixels are all zero after loading, while Unity
            // decodes the image. Data that is neither PNG nor JPEG leaves the texture as it was
            // here, where Unity replaces it with a small question-mark image.
            if (data == null || data.Length == 0) return false;
            int w, h;
            if (ImageHeader.TryReadPng(data, out w, out h))
            {
                Reinitialize(w, h);
                m_LoadedPng = (byte[])data.Clone();
                return true;
            }
            if (ImageHeader.TryReadJpeg(data, out w, out h))
            {
                Reinitialize(w, h);
                return true;
            }
            return false;
        }

        public byte[] EncodeToPNG()
        {
            if (m_LoadedPng != null) return (byte[])m_LoadedPng.Clone();
            return ImageHeader.EncodePng(width, height, Pixels);
        }
    }

    internal static class ImageHeader
    {
        private static readonly byte[] s_PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] s_CrcTable;

        internal static bool TryReadPng(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data.Length < 24) return false;
            for (int i = 0; i < s_PngSignature.Length; i++)
                if (data[i] != s_PngSignature[i]) return false;
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
            width = ReadInt32BigEndian(data, 16);
            height = ReadInt32BigEndian(data, 20);
            return width > 0 && height > 0;
        }

        internal static bool TryReadJpeg(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < data.Length)
            {
                if (data[i] != 0xFF) { i++; continue; }
                byte marker = data[i + 1];
                int length = (data[i + 2] << 8) | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return width > 0 && height > 0;
                }
                i += 2 + length;
            }
            return false;
        }

        /// <summary>An 8-bit RGBA PNG; Unity's rows run bottom to top, a PNG's top to bottom.</summary>
        internal static byte[] EncodePng(int width, int height, Color32[] pixels)
        {
            using (var output = new MemoryStream())
            {
                output.Write(s_PngSignature, 0, s_PngSignature.Length);

                var header = new byte[13];
                WriteInt32BigEndian(header, 0, width);
                WriteInt32BigEndian(header, 4, height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(output, "IHDR", header);

                using (var raw = new MemoryStream())
                {
                    using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
                    {
                        var row = new byte[1 + width * 4];
                        for (int y = height - 1; y >= 0; y--)
                        {
                            row[0] = 0;
                            for (int x = 0; x < width; x++)
                            {
                                var p = pixels[y * width + x];
                                row[1 + x * 4] = p.r;
                                row[2 + x * 4] = p.g;
                                row[3 + x * 4] = p.b;
                                row[4 + x * 4] = p.a;
                            }
                            zlib.Write(row, 0, row.Length);
                        }
                    }
                    WriteChunk(output, "IDAT", raw.ToArray());
                }

                WriteChunk(output, "IEND", new byte[0]);
                return output.ToArray();
            }
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            var length = new byte[4];
            WriteInt32BigEndian(length, 0, data.Length);
            output.Write(length, 0, 4);
            var typeAndData = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) typeAndData[i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, typeAndData, 4, data.Length);
            output.Write(typeAndData, 0, typeAndData.Length);
            var crc = new byte[4];
            WriteInt32BigEndian(crc, 0, (int)Crc32(typeAndData));
            output.Write(crc, 0, 4);
        }

        private static uint Crc32(byte[] data)
        {
            if (s_CrcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (var b in data) crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        private static int ReadInt32BigEndian(byte[] data, int offset) =>
            (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];

        private static void WriteInt32BigEndian(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }
    }

    /// <summary>
    /// Unlike Unity's Sprite, this stub exposes no texture, pivot or bounds, although it stores the
    /// texture and a pivot in pixels.
    /// </summary>
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit;

        private Sprite() { }

        public Rect rect => m_Rect;
        public float pixelsPerUnit => m_PixelsPerUnit;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) return null;
            if (rect.xMax > texture.width || rect.yMax > texture.height || rect.x < 0f || rect.y < 0f)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite
            {
                name = "",
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y),
                m_PixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f
            };
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Blit copies nothing here: source and material are ignored, and only RenderTexture.active
        /// is set to dest, which Unity's Blit also leaves active.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) => RenderTexture.active = dest;
    }
}
