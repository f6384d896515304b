/*
 * Declares border and shadow settings for a stack layout as six bindable properties, each read and
 * written through its CLR property. None has a change handler or coercion, so values are stored as
 * given, and the stacking of children is left to StackLayout.
 */
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A stack layout drawn with a border, rounded corners and a shadow.
	/// </summary>
	public class ExtendedStackLayout : StackLayout
	{
		/// <summary>
		/// It defaults to Color.Default rather than null, as the type is not nullable.
		/// </summary>
		public static readonly BindableProperty BorderColorProperty =
			BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedStackLayout), Color.Default);

		public static readonly BindableProperty BorderRadiusProperty =
			BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(ExtendedStackLayout), 0d);

		/// <summary>
		/// The width is 0 by default, and negative widths are not rejected.
		/// </summary>
		public static readonly BindableProperty BorderWidthProperty =
			BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(ExtendedStackLayout), 0d);

		public static readonly BindableProperty ShadowColorProperty =
			BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(ExtendedStackLayout), Color.Default);

		/// <summary>
		/// Opacity is not clamped, so values outside 0 to 1 are kept as set.
		/// </summary>
		public static readonly BindableProperty ShadowOpacityProperty =
			BindableProperty.Create(nameof(ShadowOpacity), typeof(double), typeof(ExtendedStackLayout), 0d);

		public static readonly BindableProperty ShadowRadiusProperty =
			BindableProperty.Create(nameof(ShadowRadius), typeof(double), typeof(ExtendedStackLayout), 0d);

		public Color BorderColor
		{
			get { return (Color)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}

		public double BorderRadius
		{
			get { return (double)GetValue(BorderRadiusProperty); }
			set { SetValue(BorderRadiusProperty, value); }
		}

		public double BorderWidth
		{
			get { return (double)GetValue(BorderWidthProperty); }
			set { SetValue(BorderWidthProperty, value); }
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
