using Xamarin.Forms;

namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// A vertical scroll view meant to hold views that scroll or swipe sideways themselves (carousels):
	/// it lets them keep horizontal gestures and scrolls only vertically.
	/// </summary>
	public class ParentScrollView : ScrollView
	{
		public ParentScrollView()
		{
			Orientation = ScrollOrientation.Vertical;
		}
	}
}
