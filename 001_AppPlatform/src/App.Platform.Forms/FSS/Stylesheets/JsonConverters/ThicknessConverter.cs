/*
 * Reads stylesheet strings into Thickness values through ThicknessTypeConverter.
 */
using Xamarin.Forms;

namespace App.Platform.Forms.FSS.Stylesheets.JsonConverters
{
	public class ThicknessConverter : BaseConverter<Thickness, ThicknessTypeConverter>
	{
	}
}
