using Xamarin.Forms;

namespace App.Platform.Forms
{
	/// <summary>
	/// The web view pages embed in their content (announcement bodies, embedded videos); its size is
	/// set by the page, e.g. to a 16:9 frame for a video.
	/// </summary>
	public class ExtendedWebView : WebView
	{
		public ExtendedWebView()
		{
			HorizontalOptions = LayoutOptions.FillAndExpand;
		}
	}
}
