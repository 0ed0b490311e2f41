// Stand-in for Android.Graphics and Android.Graphics.Drawables (Mono.Android): Color, Bitmap
// (size and a description; pixels only when made from pixels, as the QR writer does), BitmapFactory
// (reads the size from PNG/JPEG/GIF headers), Typeface and the drawables the app creates. Nothing is
// drawn.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b) : this(unchecked((int)0xFF000000) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF))
        {
        }

        public int ToArgb() => argb;

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);

        /// <summary>Parses "#RRGGBB" or "#AARRGGBB".</summary>
        public static Color ParseColor(string text)
        {
            var value = uint.Parse(text.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return new Color(unchecked((int)(text.Length == 7 ? value | 0xFF000000 : value)));
        }

        public override string ToString() => (uint)argb >> 24 == 255 ? "#" + (argb & 0xFFFFFF).ToString("X6") : "#" + argb.ToString("X8");
    }

    public class Bitmap : Java.Lang.Object
    {
        private readonly int[] pixels;

        internal Bitmap(int width, int height, int[] pixels, string description)
        {
            Width = width;
            Height = height;
            this.pixels = pixels;
            Description = description;
        }

        public int Width { get; }
        public int Height { get; }

        /// <summary>What the screen shows for this bitmap (stand-in only).</summary>
        public string Description { get; }

        public enum Config
        {
            Argb8888,
        }

        public enum CompressFormat
        {
            Png,
        }

        public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config) => new Bitmap(width, height, (int[])colors.Clone(), $"bitmap {width}x{height}");

        /// <summary>
        /// A decoded bitmap keeps no pixels, so every read gives 0 here, while Android returns the
        /// decoded colour.
        /// </summary>
        public int GetPixel(int x, int y) => pixels?[y * Width + x] ?? 0;

        /// <summary>Writes the bitmap's pixels (none for a decoded one) as a PNG.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            PngWriter.Write(stream, Width, Height, pixels ?? new int[Width * Height]);
            return true;
        }

        public override string ToString() => Description;
    }

    public static class BitmapFactory
    {
        /// <summary>Gives a bitmap for PNG, JPEG or GIF bytes, null for anything else.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            return Decode(bytes);
        }

        public static Bitmap DecodeFile(string path) => File.Exists(path) ? Decode(File.ReadAllBytes(path)) : null;

        /// <summary>
        /// Only PNG, JPEG and GIF are recognised, and only their width and height are read from the
        /// headers; WebP or BMP data gives null here, though Android decodes them.
        /// </summary>
        private static Bitmap Decode(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                return Image(BigEndian(b, 16), BigEndian(b, 20), "PNG");
            }
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int w = 0, h = 0;
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    int marker = b[i + 1];
                    int len = (b[i + 2] << 8) | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (b[i + 5] << 8) | b[i + 6];
                        w = (b[i + 7] << 8) | b[i + 8];
                        break;
                    }
                    i += 2 + len;
                }
                return Image(w, h, "JPEG");
            }
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                return Image(b[6] | (b[7] << 8), b[8] | (b[9] << 8), "GIF");
            }
            return null;
        }

        private static Bitmap Image(int width, int height, string kind) => new Bitmap(width, height, null, $"{kind} image {width}x{height}");

        private static int BigEndian(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
    }

    internal static class PngWriter
    {
        public static void Write(Stream stream, int width, int height, int[] argb)
        {
            stream.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            PutInt(header, 0, width);
            PutInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(stream, "IHDR", header);
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    int c = argb[y * width + x];
                    raw.WriteByte((byte)(c >> 16));
                    raw.WriteByte((byte)(c >> 8));
                    raw.WriteByte((byte)c);
                    raw.WriteByte((byte)(c >> 24));
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            Chunk(stream, "IDAT", packed.ToArray());
            Chunk(stream, "IEND", Array.Empty<byte>());
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            PutInt(len, 0, data.Length);
            s.Write(len);
            var typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(typeBytes);
            s.Write(data);
            uint crc = Crc(typeBytes, 0xFFFFFFFF);
            crc = Crc(data, crc) ^ 0xFFFFFFFF;
            var c = new byte[4];
            PutInt(c, 0, unchecked((int)crc));
            s.Write(c);
        }

        private static uint Crc(byte[] data, uint crc)
        {
            foreach (var b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }

        private static void PutInt(byte[] b, int i, int v)
        {
            b[i] = (byte)(v >> 24);
            b[i + 1] = (byte)(v >> 16);
            b[i + 2] = (byte)(v >> 8);
            b[i + 3] = (byte)v;
        }
    }

    /// <summary>A font; the screen shows none.</summary>
    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();
        public static Typeface DefaultBold { get; } = new Typeface();
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(string description)
        {
            Description = description;
        }

        /// <summary>What the screen shows for this drawable: a resource name or "color #RRGGBB" (stand-in only).</summary>
        public string Description { get; }

        /// <summary>
        /// The id is ignored and no file is loaded: the drawable carries only the resource name,
        /// unlike Android, which inflates the resource.
        /// </summary>
        internal static Drawable FromResource(int id, string name) => new Drawable(name);

        public override string ToString() => Description;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) : base("color " + color)
        {
        }
    }
}
