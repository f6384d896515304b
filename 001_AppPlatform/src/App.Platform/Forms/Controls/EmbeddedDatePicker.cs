using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A date picker shown inline in the page (a calendar or wheels), not as a field that opens a dialog.
	/// </summary>
	public class EmbeddedDatePicker : DatePicker
	{
		public EmbeddedDatePicker()
		{
			HorizontalOptions = LayoutOptions.Center;
		}
	}
}
