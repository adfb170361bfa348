// Helper of the texture stand-ins: reads the size from a PNG or JPEG header and writes blank PNG and JPEG files.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class ImageCodec
    {
        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        private static uint[] _crcTable;

        public static bool IsPng(byte[] b)
        {
            if (b == null || b.Length < 24) return false;
            for (int i = 0; i < PngSignature.Length; i++) if (b[i] != PngSignature[i]) return false;
            return true;
        }

        public static bool IsJpeg(byte[] b) { return b != null && b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8; }

        /// <summary>
        /// Only the size is read, from the PNG header or the first JPEG frame header; no pixels are
        /// decoded, unlike Unity's image loading.
        /// </summary>
        public static bool TryReadSize(byte[] b, out int width, out int height)
        {
            width = height = 0;
            if (IsPng(b))
            {
                width = (int)BigEndian(b, 16, 4);
                height = (int)BigEndian(b, 20, 4);
                return width > 0 && height > 0;
            }
            if (!IsJpeg(b)) return false;
            int i = 2;
            while (i + 3 < b.Length)
            {
                if (b[i] != 0xFF) return false;
                byte marker = b[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0x01 || marker >= 0xD0 && marker <= 0xD8) { i += 2; continue; }
                bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (frame && i + 8 < b.Length)
                {
                    height = (int)BigEndian(b, i + 5, 2);
                    width = (int)BigEndian(b, i + 7, 2);
                    return width > 0 && height > 0;
                }
                i += 2 + (int)BigEndian(b, i + 2, 2);
            }
            return false;
        }

        private static uint BigEndian(byte[] b, int at, int count)
        {
            uint v = 0;
            for (int i = 0; i < count; i++) v = v << 8 | b[at + i];
            return v;
        }

        /// <summary>A transparent RGBA PNG of the given size.</summary>
        public static byte[] BlankPng(int width, int height)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var ihdr = new byte[13];
            PutBigEndian(ihdr, 0, (uint)width);
            PutBigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            var png = new MemoryStream();
            png.Write(PngSignature, 0, PngSignature.Length);
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutBigEndian(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFF, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFF;
            var tail = new byte[4];
            PutBigEndian(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        private static uint Crc(uint crc, byte[] b, int offset, int count)
        {
            if (_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                _crcTable = table;
            }
            for (int i = offset; i < offset + count; i++) crc = _crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        private static void PutBigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        /// <summary>
        /// A mid-grey baseline JPEG of the given size: one grey component whose 8x8 blocks all have a zero DC
        /// difference and no AC terms, coded with one-symbol Huffman tables (each block is two zero bits).
        /// </summary>
        public static byte[] BlankJpeg(int width, int height)
        {
            width = Math.Max(1, Math.Min(65535, width));
            height = Math.Max(1, Math.Min(65535, height));
            var s = new MemoryStream();
            s.Write(new byte[] { 0xFF, 0xD8 });
            s.Write(new byte[] { 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            s.Write(new byte[] { 0xFF, 0xDB, 0, 67, 0 });
            for (int i = 0; i < 64; i++) s.WriteByte(1);
            s.Write(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0 });
            foreach (byte tableClass in new byte[] { 0x00, 0x10 })
            {
                s.Write(new byte[] { 0xFF, 0xC4, 0, 20, tableClass, 1 });
                s.Write(new byte[15]);
                s.WriteByte(0);
            }
            s.Write(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 });
            long blocks = (long)((width + 7) / 8) * ((height + 7) / 8);
            long bits = blocks * 2;
            var data = new byte[(bits + 7) / 8];
            int pad = (int)(data.Length * 8 - bits);
            data[data.Length - 1] = (byte)((1 << pad) - 1);
            s.Write(data, 0, data.Length);
            s.Write(new byte[] { 0xFF, 0xD9 });
            return s.ToArray();
        }
    }
}
