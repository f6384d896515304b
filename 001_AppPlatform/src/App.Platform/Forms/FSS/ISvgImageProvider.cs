using Xamarin.Forms;

namespace App.Platform.Forms.FSS
{
	/// <summary>
	/// Renders images (SVG resources or bitmaps) to the size of an element, for stylesheet backgrounds and icons.
	/// Both methods return the platform's image (encoded PNG bytes where the platform has no native type).
	/// </summary>
	public interface ISvgImageProvider
	{
		/// <summary>Renders the embedded SVG resource <paramref name="image"/> at <paramref name="size"/>.</summary>
		object Render(string image, Aspect aspect, ScaleMode scaleMode, Size size, Thickness padding, Color? tintColor);

		/// <summary>Renders the encoded bitmap <paramref name="image"/> at <paramref name="size"/>.</summary>
		object Render(byte[] image, Aspect aspect, Size size, Color? tintColor);
	}
}
