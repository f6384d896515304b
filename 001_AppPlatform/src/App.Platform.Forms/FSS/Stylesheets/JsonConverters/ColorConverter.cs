/*
 * Reads stylesheet strings into Color values through ColorTypeConverter.
 */
using Xamarin.Forms;

namespace App.Platform.Forms.FSS.Stylesheets.JsonConverters
{
	public class ColorConverter : BaseConverter<Color, ColorTypeConverter>
	{
	}
}
