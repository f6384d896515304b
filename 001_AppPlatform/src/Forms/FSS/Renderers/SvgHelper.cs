/*
 * Rasterises images with SkiaSharp into PNG byte arrays sized for the screen. The string overload
 * loads an SVG resource, fits it into the requested size minus padding according to the Aspect,
 * centres it, optionally tints it and encodes the bitmap. The byte-array overload does the same
 * for an already encoded bitmap, without padding. Subclasses supply ScreenScale, which multiplies
 * the padding.
 */
using System;
using SkiaSharp.Extended.Svg;
using Xamarin.Forms;
using System.IO;
using System.Collections.Concurrent;
using System.Reflection;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using App.Platform.Ioc;

namespace App.Platform.Forms.FSS.Renderers
{
	public abstract class SvgHelper : ISvgImageProvider
	{
		protected ConcurrentDictionary<string, object> bitmapCache = new ConcurrentDictionary<string, object>();
		protected ConcurrentDictionary<string, SKCanvas> svgCache = new ConcurrentDictionary<string, SKCanvas>();
		protected ConcurrentDictionary<string, Stream> svgStreamCache = new ConcurrentDictionary<string, Stream>();

		protected abstract float ScreenScale { get; }

		public object Render(string image, Aspect aspect, ScaleMode scaleMode, Size size, Thickness padding, Color? tintColor)
		{
			SKCanvas canvas = null;

			// Padding is converted with ScreenScale, while the bitmap below is sized with the
			// display density.
			padding = new Thickness(padding.Left * ScreenScale, padding.Top * ScreenScale, padding.Right * ScreenScale, padding.Bottom * ScreenScale);

			double scale = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;

			// Example: 24x24 at density 3 gives a 72x72 bitmap; the int casts truncate any
			// fraction.
			SKBitmap target = new SKBitmap((int)(size.Width * scale), (int)(size.Height * scale));

			canvas = new SKCanvas(target);					
			canvas.Clear();

			var stream = ResourceHelper.LoadStreamFromResource(image);

			SKSvg svg = new SKSvg();
			svg.Load(stream);

			// These scales map the SVG canvas onto the area left after padding; used as they are,
			// they stretch the image, as Aspect.Fill does.
			float xscale = (float)(target.Info.Width - padding.HorizontalThickness) / svg.CanvasSize.Width;
			float yscale = (float)(target.Info.Height - padding.VerticalThickness) / svg.CanvasSize.Height;

			if (aspect == Aspect.AspectFill)
			{
				// AspectFill takes the larger scale, so the image covers the area and overflows on
				// one axis.
				xscale = Math.Max(xscale, yscale);
				yscale = xscale;
			}

			if (aspect == Aspect.AspectFit)
			{
				// AspectFit takes the smaller scale, so the whole image fits and leaves space on
				// one axis.
				xscale = Math.Min(xscale, yscale);
				yscale = xscale;
			}

			// Centres the scaled picture inside the padded area. Example: a 100x50 target with no
			// padding and a 10x10 SVG under AspectFit gives scale 5, dx = (100 - 50) / 2 = 25 and
			// dy = 0.
			var dx = (float)padding.Left + ((float)(target.Info.Width - padding.HorizontalThickness) - svg.CanvasSize.Width * xscale) / 2;
			var dy = (float)padding.Top + ((float)(target.Info.Height - padding.VerticalThickness) - svg.CanvasSize.Height * yscale) / 2;

			canvas.Translate(dx, dy);
			canvas.Scale(xscale, yscale);

			if (tintColor != null)
				using (SKPaint paint = new SKPaint())
				{
					paint.Style = SKPaintStyle.Stroke;
					// SrcIn keeps the drawing's alpha but replaces its colour with the tint, so
					// the shapes come out in the tint colour alone.
					paint.ColorFilter = SKColorFilter.CreateBlendMode(tintColor.Value.ToSKColor(), SKBlendMode.SrcIn);
					canvas.DrawPicture(svg.Picture, paint);
				}
			else
				canvas.DrawPicture(svg.Picture);

			// The PNG is encoded at quality 100, and the bytes are copied out before the native
			// objects are disposed.
			var encoded = target.PeekPixels().Encode(SKEncodedImageFormat.Png, 100);

			var result = encoded.ToArray();
			encoded.Dispose();
			canvas.Dispose();
			target.Dispose();
			svg.Picture.Dispose();
			stream.Dispose();
			return result;
		}

		public object Render(byte[] image, Aspect aspect, Size size, Color? tintColor)
		{
			var target = SKBitmap.Decode(image);

			double scale = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;

			using (SKBitmap bitmap = new SKBitmap((int)(size.Width * scale), (int)(size.Height * scale)))

			using (var canvas = new SKCanvas(bitmap))
			{
				canvas.Clear();

				// This uses the same fitting as the SVG overload, but measures from the decoded
				// bitmap's pixel size and applies no padding.
				float xscale = (float)bitmap.Info.Width / (float)target.Width;
				float yscale = (float)bitmap.Info.Height / (float)target.Height;

				if (aspect == Aspect.AspectFill)
				{
					xscale = Math.Max(xscale, yscale);
					yscale = xscale;
				}

				if (aspect == Aspect.AspectFit)
				{
					xscale = Math.Min(xscale, yscale);
					yscale = xscale;
				}

				var dx = (bitmap.Info.Width - target.Width * xscale) / 2;
				var dy = (bitmap.Info.Height - target.Height * yscale) / 2;

				canvas.Translate(dx, dy);
				canvas.Scale(xscale, yscale);

				if (tintColor != null)
					using (var paint = new SKPaint())
					{
						paint.Style = SKPaintStyle.Stroke;
						paint.ColorFilter = SKColorFilter.CreateBlendMode(tintColor.Value.ToSKColor(), SKBlendMode.SrcIn);
						canvas.DrawBitmap(target, new SKPoint(), paint);
					}
				else
					canvas.DrawBitmap(target, new SKPoint());

				using (var encoded = bitmap.PeekPixels().Encode(SKEncodedImageFormat.Png, 100))
				{
					target.Dispose();
					return encoded.ToArray();
				}
			}
		}

		public string ComputeImageDescription(string image, Aspect aspect, Size size, Thickness padding, Color? tintColor)
		{
			// Example: "a.svg: 24x24 + (0, 0, 0, 0) + (No Tint)".
			return $"{image}: {size.Width}x{size.Height} + ({padding.Left}, {padding.Top}, {padding.Right}, {padding.Bottom}) + ({(tintColor != null ? tintColor.Value.ToString() : "No Tint")})";
		}

		/// <summary>
		/// Looks in the app assembly first, then the base assembly, and returns the first stream
		/// found under the exact manifest resource name; it throws if neither assembly has it.
		/// </summary>
		public Stream LoadStreamFromResource(string image)
		{
			var appDomain = Resolver.Resolve<AppDomain>();

			var assemblies = new Assembly[] { appDomain.AppAssembly, appDomain.BaseAssembly };
			foreach (var assembly in assemblies)
			{
				var stream = assembly.GetManifestResourceStream(image);

				if (stream != null)
					return stream;
			}

			throw new Exception($"Error retrieving {image} file – make sure Build Action is Embedded Resource");
		}
	}
}
