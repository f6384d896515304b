/*
 * Extends the announcements toolbar with a music filter and makes the fresh, downloaded, music and
 * starred filters mutually exclusive. Each button toggles its own flag, clears the other three,
 * restyles and reloads. The inherited layout is replaced by the four buttons spread evenly across
 * the width.
 */
using System;
using Xamarin.Forms;

namespace Member.Base.Views
{
    public class WELTENEXMusicBottomToolbar : WELTENEXAnnouncementsBottomToolbar 
    {
        public Button MusicButton { get; set; }
        public bool ShowMusic { get; set; }
        public WELTENEXMusicBottomToolbar() 
        {
            MusicButton = new Button { ClassId = "Music" };
            // Because each button toggles its flag, a second tap on the active filter turns all
            // four filters off.
            DownloadedButton.Command = new Command(() => 
            {
                ShowDownloaded = !ShowDownloaded;
                ShowFresh = false;
                ShowMusic = false;
                ShowStarred = false;
                UpdateStyles();
                Reload();
            });
            FreshButton.Command = new Command(() => 
            {
                ShowDownloaded = false;
                ShowFresh = !ShowFresh;
                ShowMusic = false;
                ShowStarred = false;
                UpdateStyles();
                Reload();
            });
            MusicButton.Command = new Command(() => 
            {
                ShowDownloaded = false;
                ShowFresh = false;
                ShowMusic = !ShowMusic;
                ShowStarred = false;
                UpdateStyles();
                Reload();
            });
            StarredButton.Command = new Command(() => 
            {
                ShowDownloaded = false;
                ShowFresh = false;
                ShowMusic = false;
                ShowStarred = !ShowStarred;
                UpdateStyles();
                Reload();
            });

            // Removes the base toolbar's children. X positions 0, 0.33, 0.66 and 1 are
            // proportional to the width, Y is centered, and each button is fixed at 30 by 30.
            Children.Clear();
            Children.Add(FreshButton, new Rectangle(0, 0.5, 30, 30), AbsoluteLayoutFlags.PositionProportional);
            Children.Add(DownloadedButton, new Rectangle(0.33, 0.5, 30, 30), AbsoluteLayoutFlags.PositionProportional);
            Children.Add(MusicButton, new Rectangle(0.66, 0.5, 30, 30), AbsoluteLayoutFlags.PositionProportional);
            Children.Add(StarredButton, new Rectangle(1, 0.5, 30, 30), AbsoluteLayoutFlags.PositionProportional);
        }

        public override void UpdateStyles() 
        {
            base.UpdateStyles();
            // Strips any earlier " Selected" suffix before adding it again, so repeated calls
            // never stack the marker.
            MusicButton.ClassId = MusicButton.ClassId.Replace(" Selected", "") + (ShowMusic ? " Selected" : "");
        }
    }
}
