/*
 * Declares a label's corner, shadow and underline settings as bindable properties with no change
 * handlers, so setting them only stores the values. The defaults are zero, false or Color.Default.
 */
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A label with rounded corners, a shadow and an underline switch.
	/// </summary>
	public class ExtendedLabel : Label
	{
		/// <summary>
		/// It is stored as a double, whereas ExtendedEntry keeps its corner radius as a float.
		/// </summary>
		public static readonly BindableProperty BorderRadiusProperty =
			BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(ExtendedLabel), 0d);

		public static readonly BindableProperty ShadowColorProperty =
			BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(ExtendedLabel), Color.Default);

		/// <summary>
		/// No range is enforced, so any double is stored as given.
		/// </summary>
		public static readonly BindableProperty ShadowOpacityProperty =
			BindableProperty.Create(nameof(ShadowOpacity), typeof(double), typeof(ExtendedLabel), 0d);

		public static readonly BindableProperty ShadowRadiusProperty =
			BindableProperty.Create(nameof(ShadowRadius), typeof(double), typeof(ExtendedLabel), 0d);

		/// <summary>
		/// It is off by default, and unlike XAlign in ExtendedEntry it sets no Label property of
		/// its own when changed.
		/// </summary>
		public static readonly BindableProperty IsUnderlinedProperty =
			BindableProperty.Create(nameof(IsUnderlined), typeof(bool), typeof(ExtendedLabel), false);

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

		/// <summary>Draws a line under the text.</summary>
		public bool IsUnderlined
		{
			get { return (bool)GetValue(IsUnderlinedProperty); }
			set { SetValue(IsUnderlinedProperty, value); }
		}
	}
}
