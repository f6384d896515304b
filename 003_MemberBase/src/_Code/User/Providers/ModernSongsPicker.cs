/*
 * Shows a song-selection page as a modal inside a navigation page, seeded with the current
 * selection. It waits for the user's picks, closes the modal and returns the selection. On Android
 * it also bumps a counter on the page that is now on top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Forms.Pages;
using App.Platform.Forms.Pages.Music;
using App.Platform.Media.Music;
using Xamarin.Forms;

namespace Member.Base
{
	public class ModernSongsPicker : ISongsPicker
	{
		public string Title { get; set; } = "Modify music";
		public string DoneButtonTitle { get; set; } = "Done";

		public virtual async Task<IEnumerable<string>> PickSongsAsync(INavigation navigation, IEnumerable<string> currentSelection)
		{
			var page = new ModernSongsPage();
			page.Title = this.Title;
			page.DoneButton.Text = DoneButtonTitle;

			await navigation.PushModalAsync(new App.Platform.Forms.Pages.NavigationPage(page));
			// Awaiting here keeps the modal on screen until the page's task completes.
			var selection = await page.PickSongs(currentSelection);
			await navigation.PopModalAsync();

			// The cast expects the page under the modal to be the platform ContentPage type.
			if (Device.RuntimePlatform == Device.Android)
				(navigation.NavigationStack.Last() as App.Platform.Forms.Pages.ContentPage).ToolbarUpdateDummy += 1;
			//Force toolbar update

			return selection;
		}
	}
}
