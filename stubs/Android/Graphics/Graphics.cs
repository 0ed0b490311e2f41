// Stand-in for Android.Graphics and Android.Graphics.Drawables (Mono.Android): Color, Bitmap
// (size and a description; pixels only when made from pixels, as the QR writer does), BitmapFactory
// (reads the size from PNG/JPEG/GIF headers), Typeface and the drawables 006 creates. Nothing is
// drawn.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            argb = ((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
        }

        public byte A => (byte)((argb >> 24) & 0xFF);
        public byte R => (byte)((argb >> 16) & 0xFF);
        public byte G => (byte)((argb >> 8) & 0xFF);
        public byte B => (byte)(argb & 0xFF);

        public int ToArgb() => argb;

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Transparent => new Color(0);
        public static Color Red => new Color(255, 0, 0);
        public static Color Gray => new Color(0x88, 0x88, 0x88);

        public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
        public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);

        /// <summary>Parses "#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB".</summary>
        public static Color ParseColor(string text)
        {
            if (string.IsNullOrEmpty(text) || text[0] != '#')
            {
                throw new Java.Lang.IllegalArgumentException("Unknown color " + text);
            }
            var hex = text.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var expanded = string.Empty;
                foreach (var c in hex)
                {
                    expanded += new string(c, 2);
                }
                hex = expanded;
            }
            var value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (hex.Length == 6)
            {
                value |= 0xFF000000;
            }
            return new Color(unchecked((int)value));
        }

        public static implicit operator int(Color color) => color.argb;

        public bool Equals(Color other) => other.argb == argb;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => argb;
        public static bool operator ==(Color a, Color b) => a.argb == b.argb;
        public static bool operator !=(Color a, Color b) => a.argb != b.argb;

        public override string ToString() => A == 255 ? $"#{R:X2}{G:X2}{B:X2}" : $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Bitmap : Java.Lang.Object
    {
        private readonly int[] pixels;

        private Bitmap(int width, int height, int[] pixels, string description, byte[] encoded)
        {
            Width = width;
            Height = height;
            this.pixels = pixels;
            Description = description;
            Encoded = encoded;
        }

        public int Width { get; }
        public int Height { get; }

        /// <summary>What the screen shows for this bitmap (stand-in only).</summary>
        public string Description { get; set; }

        /// <summary>The bytes it was decoded from, if any (stand-in only).</summary>
        public byte[] Encoded { get; }

        public enum Config
        {
            Argb8888,
            Rgb565,
        }

        public enum CompressFormat
        {
            Png,
            Jpeg,
            Webp,
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(width, height, new int[width * height], $"bitmap {width}x{height}", null);
        }

        public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config)
        {
            var copy = new int[width * height];
            Array.Copy(colors, copy, Math.Min(colors.Length, copy.Length));
            return new Bitmap(width, height, copy, $"bitmap {width}x{height}", null);
        }

        public static Bitmap CreateScaledBitmap(Bitmap source, int width, int height, bool filter)
        {
            return new Bitmap(width, height, null, source.Description, source.Encoded);
        }

        internal static Bitmap FromEncoded(byte[] data, int width, int height, string kind)
        {
            return new Bitmap(width, height, null, $"{kind} image {width}x{height}", data);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (pixels != null)
            {
                pixels[y * Width + x] = color.ToArgb();
            }
        }

        public int GetPixel(int x, int y) => pixels != null ? pixels[y * Width + x] : 0;

        public void SetPixels(int[] colors, int offset, int stride, int x, int y, int width, int height)
        {
            if (pixels == null)
            {
                return;
            }
            for (int row = 0; row < height; row++)
            {
                Array.Copy(colors, offset + row * stride, pixels, (y + row) * Width + x, width);
            }
        }

        /// <summary>Writes the bitmap: its original bytes if it was decoded, else a PNG of its pixels.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (Encoded != null)
            {
                stream.Write(Encoded, 0, Encoded.Length);
                return true;
            }
            PngWriter.Write(stream, Width, Height, pixels ?? new int[Width * Height]);
            return true;
        }

        public void Recycle()
        {
        }

        public override string ToString() => Description;
    }

    public static class BitmapFactory
    {
        /// <summary>Gives a bitmap for PNG, JPEG, GIF, BMP or WebP bytes, null for anything else.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            return Decode(bytes);
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) => DecodeByteArray(data, offset, length);

        public static Bitmap DecodeFile(string path) => File.Exists(path) ? Decode(File.ReadAllBytes(path)) : null;

        public static Bitmap DecodeFile(string path, Options opts) => DecodeFile(path);

        public static Bitmap DecodeStream(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return Decode(copy.ToArray());
            }
        }

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            var name = Android.App.AndroidHost.ResourceTable.NameOf(id);
            var bitmap = Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
            bitmap.Description = name;
            return bitmap;
        }

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        private static Bitmap Decode(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                return Bitmap.FromEncoded(b, BigEndian(b, 16), BigEndian(b, 20), "PNG");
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
                return Bitmap.FromEncoded(b, w, h, "JPEG");
            }
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                return Bitmap.FromEncoded(b, b[6] | (b[7] << 8), b[8] | (b[9] << 8), "GIF");
            }
            if (b.Length >= 26 && b[0] == 'B' && b[1] == 'M')
            {
                return Bitmap.FromEncoded(b, BitConverter.ToInt32(b, 18), Math.Abs(BitConverter.ToInt32(b, 22)), "BMP");
            }
            if (b.Length >= 12 && b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F' && b[8] == 'W' && b[9] == 'E')
            {
                return Bitmap.FromEncoded(b, 0, 0, "WebP");
            }
            return null;
        }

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

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string family, TypefaceStyle style)
        {
            Family = family;
            Style = style;
        }

        public string Family { get; }
        public TypefaceStyle Style { get; }
        public bool IsBold => (Style & TypefaceStyle.Bold) != 0;

        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold);
        public static Typeface SansSerif => Default;
        public static Typeface Monospace { get; } = new Typeface("monospace", TypefaceStyle.Normal);

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Family ?? "sans-serif", style);
        public static Typeface Create(string family, TypefaceStyle style) => new Typeface(family, style);
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager assets, string path) => new Typeface(path, TypefaceStyle.Normal);

        public override string ToString() => Family + (IsBold ? " bold" : string.Empty);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>What the screen shows for this drawable (stand-in only).</summary>
        public virtual string Description { get; protected set; } = "drawable";

        internal static Drawable FromResource(int id, string name) => new ResourceDrawable(id, name);

        public override string ToString() => Description;
    }

    internal sealed class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int id, string name)
        {
            Id = id;
            Description = name;
        }

        public int Id { get; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override string Description => "color " + Color;
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public override string Description => Bitmap?.Description ?? "bitmap";
    }
}
