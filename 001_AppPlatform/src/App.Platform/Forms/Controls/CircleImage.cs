using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// An image clipped to a circle (or to a rounded rectangle once <see cref="BorderRadius"/> is set),
	/// with an optional border and shadow.
	/// </summary>
	public class CircleImage : Image
	{
		/// <summary>The <see cref="BorderRadius"/> that means "a circle": half the shorter side.</summary>
		public const double CircleRadius = -1d;

		public static readonly BindableProperty BorderColorProperty =
			BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleImage), Color.Default);

		public static readonly BindableProperty BorderWidthProperty =
			BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(CircleImage), 0d);

		public static readonly BindableProperty BorderRadiusProperty =
			BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(CircleImage), CircleRadius);

		public static readonly BindableProperty ShadowColorProperty =
			BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(CircleImage), Color.Default);

		public static readonly BindableProperty ShadowOpacityProperty =
			BindableProperty.Create(nameof(ShadowOpacity), typeof(double), typeof(CircleImage), 0d);

		public static readonly BindableProperty ShadowRadiusProperty =
			BindableProperty.Create(nameof(ShadowRadius), typeof(double), typeof(CircleImage), 0d);

		public CircleImage()
		{
			Aspect = Aspect.AspectFill;
		}

		public Color BorderColor
		{
			get { return (Color)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}

		public double BorderWidth
		{
			get { return (double)GetValue(BorderWidthProperty); }
			set { SetValue(BorderWidthProperty, value); }
		}

		/// <summary>The corner radius; <see cref="CircleRadius"/> (the default) makes a circle, 0 a square.</summary>
		public double BorderRadius
		{
			get { return (double)GetValue(BorderRadiusProperty); }
			set { SetValue(BorderRadiusProperty, value); }
		}

		public Color ShadowColor
		{
			get { return (Color)GetValue(ShadowColorProperty); }
			set { SetValue(ShadowColorProperty, value); }
		}

		public double ShadowOpacity
		{
			get { return (double)GetValue(ShadowOpacityProperty); }
			set { SetValue(ShadowOpacityProperty, value); }
		}

		public double ShadowRadius
		{
			get { return (double)GetValue(ShadowRadiusProperty); }
			set { SetValue(ShadowRadiusProperty, value); }
		}
	}
}
