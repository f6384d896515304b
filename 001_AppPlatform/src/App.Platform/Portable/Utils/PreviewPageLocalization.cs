/*
 * Holds localized text for a preview page's downloading message.
 */
namespace App.Platform.Utils
{
	public class PreviewPageLocalization
	{
		public string Downloading { get; set; }
	}
}
