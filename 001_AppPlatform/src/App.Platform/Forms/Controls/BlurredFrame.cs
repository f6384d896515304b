/*
 * Declares a frame's blur and border settings as bindable properties. Only BorderRadius acts in
 * this class, by copying its value into the frame's CornerRadius; BlurRadius and BorderWidth are
 * stored with no effect here.
 */
using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A frame that blurs what lies behind it. <see cref="BorderRadius"/> rounds its corners
	/// (it sets the frame's <see cref="Frame.CornerRadius"/>).
	/// </summary>
	public class BlurredFrame : Frame
	{
		public static readonly BindableProperty BlurRadiusProperty =
			BindableProperty.Create(nameof(BlurRadius), typeof(double), typeof(BlurredFrame), 10d);

		/// <summary>
		/// The double is narrowed to float because Frame.CornerRadius is a float; setting
		/// CornerRadius directly later is not copied back here.
		/// </summary>
		public static readonly BindableProperty BorderRadiusProperty =
			BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(BlurredFrame), 0d,
				propertyChanged: (bindable, oldValue, newValue) => ((BlurredFrame)bindable).CornerRadius = (float)(double)newValue);

		public static readonly BindableProperty BorderWidthProperty =
			BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(BlurredFrame), 0d);

		public BlurredFrame()
		{
			// Frame's default shadow and background are turned off here, and styles or callers may
			// set them again.
			HasShadow = false;
			BackgroundColor = Color.Transparent;
		}

		public double BlurRadius
		{
			get { return (double)GetValue(BlurRadiusProperty); }
			set { SetValue(BlurRadiusProperty, value); }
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
	}
}
