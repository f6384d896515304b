// Stand-in for FFImageLoading.Work and FFImageLoading.Transformations: picture transformations done on SkiaSharp bitmaps.
using System;
using SkiaSharp;

namespace FFImageLoading.Work
{
	public interface ITransformation
	{
		// Identifies the transformation and its parameters in the image cache.
		string Key { get; }

		SKBitmap Transform(SKBitmap source);
	}
}

namespace FFImageLoading.Transformations
{
	using FFImageLoading.Work;

	// Crops to the largest centred circle; outside it is transparent.
	public class CircleTransformation : ITransformation
	{
		public string Key => "CircleTransformation";

		public SKBitmap Transform(SKBitmap source)
		{
			var size = Math.Min(source.Width, source.Height);
			var result = new SKBitmap(new SKImageInfo(size, size, SKColorType.Rgba8888, SKAlphaType.Premul));
			using (var canvas = new SKCanvas(result))
			using (var path = new SKPath())
			{
				canvas.Clear(SKColors.Transparent);
				path.AddCircle(size / 2f, size / 2f, size / 2f);
				canvas.ClipPath(path, antialias: true);
				canvas.DrawBitmap(source, new SKRect((source.Width - size) / 2f, (source.Height - size) / 2f, (source.Width + size) / 2f, (source.Height + size) / 2f), new SKRect(0, 0, size, size));
			}
			return result;
		}
	}

	// Zooms in by the factor and moves the window by the offsets (fractions of the picture, -1..1 from the centre).
	public class CropTransformation : ITransformation
	{
		public CropTransformation(double zoomFactor, double xOffset, double yOffset)
		{
			ZoomFactor = zoomFactor < 1 ? 1 : zoomFactor;
			XOffset = xOffset;
			YOffset = yOffset;
		}

		public double ZoomFactor { get; }
		public double XOffset { get; }
		public double YOffset { get; }

		public string Key => $"CropTransformation,zoomFactor={ZoomFactor},xOffset={XOffset},yOffset={YOffset}";

		public SKBitmap Transform(SKBitmap source)
		{
			var width = (int)Math.Max(1, Math.Round(source.Width / ZoomFactor));
			var height = (int)Math.Max(1, Math.Round(source.Height / ZoomFactor));
			var left = (source.Width - width) / 2.0 + XOffset * (source.Width - width) / 2.0;
			var top = (source.Height - height) / 2.0 + YOffset * (source.Height - height) / 2.0;
			var window = SKRect.Create((float)left, (float)top, width, height);

			var result = new SKBitmap(new SKImageInfo(width, height, source.ColorType, source.AlphaType));
			using (var canvas = new SKCanvas(result))
				canvas.DrawBitmap(source, window, new SKRect(0, 0, width, height));
			return result;
		}
	}

	// Greys the picture by its luminance, keeping alpha.
	public class GrayscaleTransformation : ITransformation
	{
		public string Key => "GrayscaleTransformation";

		public SKBitmap Transform(SKBitmap source)
		{
			var result = new SKBitmap(source.Info);
			using (var canvas = new SKCanvas(result))
			using (var paint = new SKPaint())
			{
				paint.ColorFilter = SKColorFilter.CreateColorMatrix(new float[]
				{
					0.21f, 0.72f, 0.07f, 0, 0,
					0.21f, 0.72f, 0.07f, 0, 0,
					0.21f, 0.72f, 0.07f, 0, 0,
					0, 0, 0, 1, 0,
				});
				canvas.DrawBitmap(source, 0, 0, paint);
			}
			return result;
		}
	}
}
