using Xamarin.Forms;

namespace App.Platform.Forms.Controls.PickerView
{
	/// <summary>
	/// A picker shown inline in the page as a wheel of its items, not as a field that opens a dialog.
	/// </summary>
	public class EmbeddedPicker : Picker
	{
		public EmbeddedPicker()
		{
			HorizontalOptions = LayoutOptions.FillAndExpand;
		}
	}
}
