// Stand-in helper for Unity's Texture2D.EncodeToPNG: an 8-bit RGBA PNG writer (zlib via System.IO.Compression, own CRC-32).
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Writes an 8-bit RGBA PNG: the signature, an IHDR chunk, one IDAT chunk of zlib-compressed
    /// rows with filter type none, and IEND. Rows go out from the last pixel row to the first, so
    /// input row 0 becomes the bottom row of the image. Each chunk ends with a CRC-32 of its type
    /// and data.
    /// </summary>
    internal static class PngEncoder
    {
        private static readonly uint[] CrcTable = BuildCrcTable();

        // pixels: row 0 is the bottom row; PNG stores the top row first.
        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

                var header = new byte[13];
                WriteBigEndian(header, 0, (uint)width);
                WriteBigEndian(header, 4, (uint)height);
                header[8] = 8;  // bit depth
                header[9] = 6;  // colour type: RGBA
                header[10] = 0; // deflate
                header[11] = 0; // adaptive filtering
                header[12] = 0; // no interlace
                WriteChunk(png, "IHDR", header);

                WriteChunk(png, "IDAT", Compress(width, height, pixels));
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static byte[] Compress(int width, int height, Color[] pixels)
        {
            using (var data = new MemoryStream())
            {
                using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
                {
                    var row = new byte[1 + width * 4];
                    for (int y = height - 1; y >= 0; y--)
                    {
                        row[0] = 0; // filter: none
                        for (int x = 0; x < width; x++)
                        {
                            Color c = pixels[y * width + x];
                            int o = 1 + x * 4;
                            row[o] = ToByte(c.r);
                            row[o + 1] = ToByte(c.g);
                            row[o + 2] = ToByte(c.b);
                            row[o + 3] = ToByte(c.a);
                        }
                        zlib.Write(row, 0, row.Length);
                    }
                }
                return data.ToArray();
            }
        }

        private static byte ToByte(float v)
        {
            if (!(v > 0f))
            {
                return 0;
            }
            if (v >= 1f)
            {
                return 255;
            }
            return (byte)(v * 255f + 0.5f);
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            output.Write(length, 0, 4);

            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            output.Write(typeBytes, 0, 4);
            output.Write(data, 0, data.Length);

            uint crc = 0xFFFFFFFFu;
            crc = UpdateCrc(crc, typeBytes);
            crc = UpdateCrc(crc, data);
            var crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, crc ^ 0xFFFFFFFFu);
            output.Write(crcBytes, 0, 4);
        }

        private static uint UpdateCrc(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        // The reflected CRC-32 of ISO 3309 / PNG (polynomial 0xEDB88320).
        private static uint[] BuildCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
