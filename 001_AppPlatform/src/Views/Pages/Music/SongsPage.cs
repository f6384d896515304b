/*
 * Defines a simpler song row that shows the title and artist from a SongWithSelectedStatus and
 * flips its Selected flag on tap, signalling the state only through ClassId "Selected".
 */
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using App.Platform.Services;
using App.Platform.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace App.Platform.Forms.Pages.Music
{
    public class SongCell : ViewCell
    {
        protected Label TitleLabel;
        protected Label ArtistLabel;
        protected Button SelectionButton;

        internal SongWithSelectedStatus songWithSelectedStatus;
    
        public SongCell()
        {
            this.TitleLabel = new Label()
            {
                Text = "Hero",
                StyleId = "Title",
            };
            this.ArtistLabel = new Label()
            {
                Text = "The Criminal Brothers",
                StyleId = "Artist"
            };
            this.SelectionButton = new Button();

            this.View = new StackLayout()
            {
                Children =
                {
                    new StackLayout()
                        {
                            Children =
                            {
                                this.TitleLabel,
                            this.ArtistLabel
                            }
                        },
                        this.SelectionButton
                }
            };

            this.View.GestureRecognizers.Add(new
            TapGestureRecognizer()
            {
                Command = new Command(this.OnSelectionTap)
            });
        }
    

        /// <summary>
        /// Every model is cast to a song wrapper, and title and artist are shown without changing
        /// case.
        /// </summary>
        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);
            this.songWithSelectedStatus = model as SongWithSelectedStatus;
            this.TitleLabel.Text = this.songWithSelectedStatus.Song.Title;
            this.ArtistLabel.Text = this.songWithSelectedStatus.Song.Artist;
            this.ClassId = this.songWithSelectedStatus.Selected ? "Selected" : "";
        }

        /// <summary>
        /// Toggles the flag on the wrapper and updates ClassId; no shared id list is touched, so
        /// the choice is kept only on the bound item.
        /// </summary>
        void OnSelectionTap(object sender)
        {
            this.songWithSelectedStatus.Selected = !this.songWithSelectedStatus.Selected;
            this.ClassId = this.songWithSelectedStatus.Selected ? "Selected" : "";
        }
    }
}
