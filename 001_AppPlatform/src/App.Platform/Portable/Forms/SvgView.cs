/*
 * Draws an SVG, given as an XML document or a resource name, onto a Skia canvas inside a
 * transparent, borderless frame. Setting either source clears the other and requests a redraw.
 * Each paint parses the SVG again, centres its view box on the canvas, scales it according to
 * Aspect and, when a tint is set, recolours every drawn pixel with that one colour. The border and
 * shadow properties are only stored as bindable values.
 */
using System;
using System.IO;
using System.Xml.Linq;

using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Forms;

using Xamarin.Forms;
using Extensions = SkiaSharp.Views.Forms.Extensions;


namespace App.Platform.Forms
{
	public class SvgView : Frame
	{
		public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SvgView), 0.0);
		public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(SvgView), 0.0);
		public static readonly BindableProperty ShadowColorProperty = BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(SvgView), Color.Transparent);
		public static readonly BindableProperty ShadowRadiusProperty = BindableProperty.Create(nameof(ShadowRadius), typeof(double), typeof(SvgView), 0.0);
		public static readonly BindableProperty ShadowOpacityProperty = BindableProperty.Create(nameof(ShadowOpacity), typeof(double), typeof(SvgView), 1.0);

		/// <summary>
		/// Null means the SVG is drawn in its own colours.
		/// </summary>
		protected Color? tintColor;

		private XDocument _sourceXml;
		private string _sourceName;

		private SKCanvasView _canvasView;


		public double BorderWidth
		{
			get => (double) GetValue(BorderWidthProperty);
			set => SetValue(BorderWidthProperty, value);
		}

		public double BorderRadius
		{
			get => (double) GetValue(BorderRadiusProperty);
			set => SetValue(BorderRadiusProperty, value);
		}

		public Color ShadowColor
		{
			get => (Color) GetValue(ShadowColorProperty);
			set => SetValue(ShadowColorProperty, value);
		}

		public double ShadowRadius
		{
			get => (double) GetValue(ShadowRadiusProperty);
			set => SetValue(ShadowRadiusProperty, value);
		}

		public double ShadowOpacity
		{
			get => (double) GetValue(ShadowOpacityProperty);
			set => SetValue(ShadowOpacityProperty, value);
		}

		public Color? TintColor
		{
			get => tintColor;
			set
			{
				// Skips the redraw when the same tint, or null again, is assigned.
				if (tintColor.Equals(value) == false)
				{
					tintColor = value;
					_canvasView.InvalidateSurface();
				}
			}
		}

		/// <summary>
		/// Changing Aspect does not request a redraw by itself; the new value applies at the next
		/// paint.
		/// </summary>
		public Aspect Aspect
		{
			get;
			set;
		}

		public XDocument SourceXml
		{
			get => _sourceXml;
			set
			{
				_sourceXml = value;
				// The two sources exclude each other, so the paint handler never has to choose
				// between them.
				_sourceName = null;
				_canvasView.InvalidateSurface();
			}
		}

		public string SourceName
		{
			get => _sourceName;
			set
			{
				_sourceName = value;
				_sourceXml = null;
				_canvasView.InvalidateSurface();
			}
		}


		/// <summary>
		/// The canvas view is created here, before any setter can call InvalidateSurface on it.
		/// </summary>
		public SvgView()
		{
			HasShadow = false;
			InputTransparent = true;

			BackgroundColor = Color.Transparent;

			Margin = 0d;
			Padding = 0d;

			_canvasView = new SKCanvasView
			{
				BackgroundColor = Color.Transparent,
				InputTransparent = true
			};

			_canvasView.PaintSurface += CanvasViewOnPaintSurface;

			Content = _canvasView;
		}

		private void CanvasViewOnPaintSurface(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs e)
		{
			var imageInfo = e.Info;
			var canvas = e.Surface.Canvas;

			canvas.Clear(SKColors.Transparent);

			// With no source, the canvas is left cleared and transparent.
			if(string.IsNullOrEmpty(SourceName) && SourceXml == null)
			{
				return;
			}

			var svg = new SKSvg();

			if(SourceXml != null)
			{
				using(var stream = new MemoryStream())
				{
					SourceXml.Save(stream);
					// Save leaves the stream positioned at its end, so it is rewound before
					// loading.
					stream.Seek(0, SeekOrigin.Begin);

					svg.Load(stream);
				}
			}
			else
			{
				using(var stream = ResourceHelper.LoadStreamFromResource(SourceName))
				{
					svg.Load(stream);
				}
			}

			// Moves the origin to the canvas centre, so scaling below happens around the middle.
			canvas.Translate((float)imageInfo.Width / 2, (float)imageInfo.Height / 2);

			SKRect bounds = svg.ViewBox;
			// Example: a 200 by 100 canvas with a 50 by 50 view box gives xRatio 4 and yRatio 2,
			// so AspectFit uses 2 and the image fits whole, while AspectFill uses 4 and the image
			// is cropped vertically. Any other Aspect keeps ratio 1, drawing at view box size.
			float xRatio = (float)imageInfo.Width / bounds.Width;
			float yRatio = (float)imageInfo.Height / bounds.Height;
			float ratio = 1f;

			switch(Aspect)
			{
				case Aspect.AspectFit:
					ratio = Math.Min(xRatio, yRatio);
					break;

				case Aspect.AspectFill:
					ratio = Math.Max(xRatio, yRatio);
					break;
			}
			
			canvas.Scale(ratio);
			// Shifts by the view box midpoint so the SVG's centre lands on the canvas centre.
			canvas.Translate(-bounds.MidX, -bounds.MidY);

			if(TintColor.HasValue)
			{
				// SrcIn keeps each drawn pixel's alpha but replaces its colour with the tint, so
				// shapes become a single colour silhouette.
				using(var paint = new SKPaint
				{
					Style = SKPaintStyle.Fill,
					ColorFilter = SKColorFilter.CreateBlendMode(TintColor.Value.ToSKColor(), SKBlendMode.SrcIn),
				})
				{
					canvas.DrawPicture(svg.Picture, paint);
				}
			}
			else
			{
				canvas.DrawPicture(svg.Picture);
			}
		}
	}
}
