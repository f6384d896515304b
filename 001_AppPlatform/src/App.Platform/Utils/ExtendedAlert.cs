/*
 * Shows alerts and text prompts on the application's current main page.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Platform.Utils
{
	/// <summary>
	/// Shows the alerts on the application's main page.
	/// </summary>
	[Ioc.Provides(typeof(IExtendedAlert))]
	public class ExtendedAlert : IExtendedAlert
	{
		public Task<string> DisplayAlert(string title, string message, params string[] buttons)
		{
			// An action sheet has only a title, so the message goes on a new line under it; with
			// no message the title stands alone. The result is the tapped button's text.
			var text = string.IsNullOrEmpty(message) ? title : $"{title}\n{message}";

			return MainPage.DisplayActionSheet(text, null, null, buttons);
		}

		public Task<string> ShowEntryAlert(string title, string message, string accept, string cancel)
		{
			return MainPage.DisplayPromptAsync(title, message, accept, cancel);
		}

		protected virtual Page MainPage => Xamarin.Forms.Application.Current.MainPage;
	}
}
