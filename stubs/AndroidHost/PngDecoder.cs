// Reads a PNG file into 8-bit luminance, the frame the device's camera hands to the barcode scanner.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace AndroidHost
{
    static class PngDecoder
    {
        /// <summary>Gray pixels (row by row, transparent parts over white) of a non-interlaced PNG of any colour type.</summary>
        public static byte[] ReadLuminance(string path, out int width, out int height) => ReadLuminance(File.ReadAllBytes(path), out width, out height, path);

        /// <summary>The same, for a PNG in memory (a picture the app made).</summary>
        public static byte[] ReadLuminance(byte[] data, out int width, out int height, string path = "the picture")
        {
            var signature = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            for (int i = 0; i < 8; i++)
                if (data.Length < 8 || data[i] != signature[i]) throw new InvalidDataException(path + " is not a PNG file");
            int pos = 8, depth = 0, colorType = 0, interlace = 0;
            width = height = 0;
            byte[] palette = null, paletteAlpha = null;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = ReadInt(data, pos);
                var type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                switch (type)
                {
                    case "IHDR":
                        width = ReadInt(data, start); height = ReadInt(data, start + 4);
                        depth = data[start + 8]; colorType = data[start + 9]; interlace = data[start + 12];
                        break;
                    case "PLTE": palette = new byte[len]; Array.Copy(data, start, palette, 0, len); break;
                    case "tRNS": paletteAlpha = new byte[len]; Array.Copy(data, start, paletteAlpha, 0, len); break;
                    case "IDAT": idat.Write(data, start, len); break;
                }
                if (type == "IEND") break;
                // Each chunk is length, type, data, then a four-byte CRC, which is stepped over
                // unchecked.
                pos = start + len + 4;
            }
            if (interlace != 0) throw new InvalidDataException("interlaced PNG files are not read");
            int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => throw new InvalidDataException("bad PNG colour type") };
            int bitsPerPixel = channels * depth;
            int stride = (width * bitsPerPixel + 7) / 8;
            int bpp = Math.Max(1, bitsPerPixel / 8);

            idat.Position = 0;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            var bytes = raw.ToArray();

            var rows = new byte[height * stride];
            var prev = new byte[stride];
            for (int y = 0; y < height; y++)
            {
                int filter = bytes[y * (stride + 1)];
                var row = new byte[stride];
                Array.Copy(bytes, y * (stride + 1) + 1, row, 0, stride);
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= bpp ? row[x - bpp] : 0, b = prev[x], c = x >= bpp ? prev[x - bpp] : 0;
                    // Per the PNG standard: 0 none, 1 sub, 2 up, 3 average, 4 Paeth. Bytes left of
                    // the first pixel count as 0, and the row above the first row is all zeros.
                    int add = filter switch { 0 => 0, 1 => a, 2 => b, 3 => (a + b) / 2, 4 => Paeth(a, b, c), _ => throw new InvalidDataException("bad PNG filter") };
                    row[x] = (byte)(row[x] + add);
                }
                Array.Copy(row, 0, rows, y * stride, stride);
                prev = row;
            }

            var gray = new byte[width * height];
            int max = (1 << depth) - 1;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int r, g, bl, al = 255;
                    if (depth < 8)
                    {
                        int bit = x * depth;
                        int v = (rows[y * stride + bit / 8] >> (8 - depth - bit % 8)) & max;
                        if (colorType == 3) { r = palette[v * 3]; g = palette[v * 3 + 1]; bl = palette[v * 3 + 2]; al = paletteAlpha != null && v < paletteAlpha.Length ? paletteAlpha[v] : 255; }
                        else r = g = bl = v * 255 / max;
                    }
                    else
                    {
                        // For 16-bit samples step is 2, and S reads only the first byte of each
                        // big-endian sample, its most significant one.
                        int step = depth / 8, o = y * stride + x * channels * step;
                        int S(int ch) => rows[o + ch * step];
                        switch (colorType)
                        {
                            case 0: r = g = bl = S(0); break;
                            case 2: r = S(0); g = S(1); bl = S(2); break;
                            case 3: { int v = S(0); r = palette[v * 3]; g = palette[v * 3 + 1]; bl = palette[v * 3 + 2]; al = paletteAlpha != null && v < paletteAlpha.Length ? paletteAlpha[v] : 255; break; }
                            case 4: r = g = bl = S(0); al = S(1); break;
                            default: r = S(0); g = S(1); bl = S(2); al = S(3); break;
                        }
                    }
                    int lum = (r * 299 + g * 587 + bl * 114) / 1000;
                    // Composites over white, for example lum 0 with al 128 gives (0 + 255 × 127) /
                    // 255 = 127.
                    gray[y * width + x] = (byte)((lum * al + 255 * (255 - al)) / 255);
                }
            return gray;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static int ReadInt(byte[] d, int at) => (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
    }
}
