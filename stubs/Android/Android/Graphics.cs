// Stand-in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: colours, decoded bitmaps, drawables.
using System;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        readonly int _argb;

        public Color(int argb) { _argb = argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { _argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff); }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public int ToArgb() => _argb;

        public static Color Transparent => new Color(0);
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);

        public static implicit operator int(Color color) => color._argb;

        public bool Equals(Color other) => other._argb == _argb;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => _argb;
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() => $"#{(uint)_argb:X8}";
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height, byte[] encoded) { Width = width; Height = height; Encoded = encoded; }

        public int Width { get; }
        public int Height { get; }
        internal byte[] Encoded { get; }
    }

    public static class BitmapFactory
    {
        // Decodes an encoded image (PNG, JPEG, WebP, GIF…); null when the bytes are not one.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            // Only the image header is read, for the width and height, and the given bytes are
            // kept as they are; Android's decoder turns the pixels into the bitmap.
            if (data == null || length <= 0) return null;
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            using (var skData = SKData.CreateCopy(bytes))
            using (var codec = SKCodec.Create(skData))
            {
                if (codec == null) return null;
                return new Bitmap(codec.Info.Width, codec.Info.Height, bytes);
            }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// The resources are ignored, so the intrinsic size below is the bitmap's own pixel size;
        /// Android scales it from the bitmap's density to the resources' display density.
        /// </summary>
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    public enum ShapeType { Rectangle = 0, Oval = 1, Line = 2, Ring = 3 }

    // A shape with a fill colour, corner radius and stroke.
    public class GradientDrawable : Drawable
    {
        public ShapeType Shape { get; private set; } = ShapeType.Rectangle;
        public Color FillColor { get; private set; } = Color.Transparent;
        public float CornerRadius { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; } = Color.Transparent;

        public void SetShape(ShapeType shape) { Shape = shape; }
        public void SetColor(int argb) { FillColor = new Color(argb); }
        public void SetCornerRadius(float radius) { CornerRadius = radius; }
        public void SetStroke(int width, int argb) { StrokeWidth = width; StrokeColor = new Color(argb); }
    }
}
