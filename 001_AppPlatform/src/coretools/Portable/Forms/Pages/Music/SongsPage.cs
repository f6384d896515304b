/*
 * Lets the user pick songs from the device audio library and returns the chosen song ids.
 * PickSongs loads the library, marks the songs already selected and shows them selected-first. It
 * then waits on a TaskCompletionSource that the Done button completes with the selected ids and
 * the Cancel button completes with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using App.Platform.Utils;
using App.Platform.Forms.Controls;

namespace App.Platform.Forms.Pages.Music
{
	public class SongsPage : ContentPage
	{
		protected Button CancelButton;
		protected Button DoneButton;
		protected Label TitleLabel;
		protected App.Platform.Forms.Controls.ListView SongsList;
		protected List<Song> ExistingSongs;
        protected List<string> selectedSongs = new List<string>();
        /// <summary>
        /// Holds one entry per library song with its selected flag; Done reads these flags at the
        /// moment it is clicked.
        /// </summary>
        internal List<SongWithSelectedStatus> listSource;
		
		protected TaskCompletionSource<IEnumerable<string>> selectionCompletionSource;

		public SongsPage()
		{
			CancelButton = new Button { Text = "CANCEL", StyleId = "Cancel" };
			DoneButton = new Button { Text = "DONE", StyleId = "Done" };
			TitleLabel = new Label { Text = "PICK SONGS" };
			SongsList = new App.Platform.Forms.Controls.ListView();

			SetupUI();
		}

		public async Task<IEnumerable<string>> PickSongs(IEnumerable<string> currentSelectedIds)
		{
			this.selectedSongs = currentSelectedIds.ToList();
			await LoadSongs();
			selectionCompletionSource = new TaskCompletionSource<IEnumerable<string>>();
			// Waits until Done or Cancel is tapped; a null result means the pick was cancelled.
			return await selectionCompletionSource.Task;
		}

		protected void SetupUI()
		{
			Content = new StackLayout
			{
				Children = {
					new StackLayout {
						Children = { CancelButton, TitleLabel, DoneButton }
					},
					SongsList
				}
			};

			// Cancel yields null rather than the previous selection, so callers can tell a
			// cancelled pick from an empty one.
			DoneButton.Clicked += (sender, e) => selectionCompletionSource?.TrySetResult(listSource.Where(s => s.Selected).Select(s => s.Song.Id).ToList());
            CancelButton.Clicked += (sender, e) => selectionCompletionSource?.TrySetResult(null);
		}

		protected async Task LoadSongs()
		{
            SongsList.ItemTemplate = new DataTemplate(typeof(SongCell));

            var library = Resolver.Resolve<IAudioLibrary>();
            ExistingSongs = (await library.QuerySongsAsync()).ToList();
			UpdateSongsList();
		}

		protected void UpdateSongsList()
        {
           // Selection is matched by song id against the ids passed to PickSongs.
           listSource = ExistingSongs.Select(song => new SongWithSelectedStatus() { Song = song, Selected = selectedSongs.Contains(song.Id) }).ToList();
            // Selected songs come first, and each group is ordered by title. For example, a
            // selected "Zed" comes before an unselected "Alpha", and within a group "Alpha" comes
            // before "Beta".
            listSource.Sort((a, b) =>
            {
                if(a.Selected)
                {
                    if (b.Selected)
                    {
                        return a.Song.Title.CompareTo(b.Song.Title);
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if (b.Selected)
                    {
                        return 1;
                    }
                    else
                    {
                        return a.Song.Title.CompareTo(b.Song.Title);
                    }
                }
            });
            SongsList.ItemsSource = listSource;
        }
	}
}
