using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A button whose text can be aligned horizontally.
	/// </summary>
	public class ExtendedButton : Button
	{
		/// <summary>
		/// Defaults to Center, so buttons that never set it keep centred text.
		/// </summary>
		public static readonly BindableProperty XAlignProperty =
			BindableProperty.Create(nameof(XAlign), typeof(TextAlignment), typeof(ExtendedButton), TextAlignment.Center);

		public TextAlignment XAlign
		{
			get { return (TextAlignment)GetValue(XAlignProperty); }
			set { SetValue(XAlignProperty, value); }
		}
	}
}
