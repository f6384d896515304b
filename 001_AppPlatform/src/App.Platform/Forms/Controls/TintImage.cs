using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// An image drawn in a single colour: every visible pixel takes <see cref="TintColor"/>
	/// (left as it is while the tint is <see cref="Color.Default"/>).
	/// </summary>
	public class TintImage : Image
	{
		public static readonly BindableProperty TintColorProperty =
			BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintImage), Color.Default);

		public Color TintColor
		{
			get { return (Color)GetValue(TintColorProperty); }
			set { SetValue(TintColorProperty, value); }
		}
	}
}
