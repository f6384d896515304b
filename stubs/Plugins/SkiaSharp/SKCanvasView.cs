// Stand-in for SkiaSharp.Views.Forms: a view that paints on a real SkiaSharp raster surface of its size.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
	public class SKPaintSurfaceEventArgs : EventArgs
	{
		public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
		{
			Surface = surface;
			Info = info;
		}

		public SKSurface Surface { get; }
		public SKImageInfo Info { get; }
	}

	public class SKCanvasView : View
	{
		public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

		public SKSize CanvasSize { get; private set; }

		// The last painted picture, as the screen would show it.
		public SKImage Snapshot { get; private set; }

		/// <summary>
		/// Paints at once, on the calling thread, into a new raster surface sized from the view, at
		/// least 1 by 1, while SkiaSharp only queues a redraw.
		/// </summary>
		public void InvalidateSurface()
		{
			var width = (int)Math.Max(1, Width > 0 ? Width : WidthRequest);
			var height = (int)Math.Max(1, Height > 0 ? Height : HeightRequest);
			var info = new SKImageInfo(width, height);
			using (var surface = SKSurface.Create(info))
			{
				CanvasSize = new SKSize(width, height);
				OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
				Snapshot = surface.Snapshot();
			}
		}

		protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);
	}

	public static class Extensions
	{
		public static SKColor ToSKColor(this Color color) =>
			new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));

		public static Color ToFormsColor(this SKColor color) => Color.FromRgba(color.Red, color.Green, color.Blue, color.Alpha);
	}
}
