/*
 * Lets the user choose songs on a modal SongsPage. It pushes the page, awaits PickSongs seeded
 * with the current selection, then pops the page and returns that result. The modal is popped only
 * after PickSongs completes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Platform.Forms.Pages.Music;
using Xamarin.Forms;

namespace App.Platform.Media.Music
{
    [Ioc.Provides(typeof(ISongsPicker))]
    public class SongsPicker : ISongsPicker
    {
        public virtual async Task<IEnumerable<string>> PickSongsAsync(INavigation navigation, IEnumerable<string> currentSelection)
        {
            var page = new SongsPage();
            await navigation.PushModalAsync(page);
            IEnumerable<string> selection = await page.PickSongs(currentSelection);
            await navigation.PopModalAsync();
            return selection;
        }
    }
}
