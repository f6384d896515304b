/*
 * Displays one announcement: its title, description and an embedded video frame kept at 16:9 of
 * the page width. LoadPageAsync fetches the announcement by the intent's id and caches it with
 * Show.Save. If the request fails and offline mode is allowed, it reads the announcement back with
 * Show.Load, and in every case marks it opened. OnPageLoaded then copies the Model into the
 * controls. Two static flags, shared by every instance and also read by AnnouncementsPage, decide
 * whether a star toggle and a read-filter button go into the toolbar.
 */
using Member.Base.Api.Models.Serialize.Announcement;
using Member.Base.Api.Models.Serialize.AnnouncementCategory;
using Member.Base.Cells;

using App.Platform.Api;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Pages.Documents;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using App.Platform.Utils;

using Xamarin.Forms;

using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using PanCardView.Processors;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Announcements.Show;
using App.Platform.Forms;
using Newtonsoft.Json;
using SkiaSharp;
using Xamarin.Essentials;
using Member.Base.Api.Controllers.Tags;

namespace Member.Base.Pages.Announcement
{
    [Provides(typeof(AnnouncementPage))]
    public class AnnouncementPage : AsyncContentPageWithIntent<Api.Models.Serialize.Announcement.Index>
    {
        public Label TitleLabel { get; set; }
        public Label SubtitleLabel { get; set; }
        public ExtendedWebView WebView { get; set; }
        public Label DescriptionLabel { get; set; }

        /// <summary>
        /// Holds the loaded announcement; OnPageLoaded and ToggleStarred both read it.
        /// </summary>
        protected Show Model { get; set; }
        public static bool ShouldShowStarButtonInToolbar = false;
        public static bool ShouldShowReadFilterInToolbar = false;

        public LoadingStackLayout ToolbarStarButtonLoadingStackLayout { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            this.TitleLabel = new Label { StyleClass = new[] { "StackLayoutLabelTitleLabel" }, ClassId = "TitleLabel" };
            this.SubtitleLabel = new Label { ClassId = "SubtitleLabel" };
            this.WebView = new ExtendedWebView();
            this.DescriptionLabel = new Label { StyleClass = new[] { "StackLayoutLabelDescriptionLabel" }, ClassId = "DescriptionLabel" };
        }

        protected override void SetupLoadingLayout()
        {
            this.DefaultLoadingLayout();
        }

        protected override void SetupLoadedLayout()
        {
            this.Content =
                new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Children =
                            {
                                this.TitleLabel,
                                this.WebView,
                            },
                        },
                        DescriptionLabel
                    }
                };


            (this.Content as StackLayout).LayoutChanged += (sender, e) =>
            {
                var stackLayout = this.Content as StackLayout;
                // Recomputed on every layout change so the web view keeps a 16:9 ratio of the
                // usable width; a 360-wide layout with no padding gives a height of 202.5.
                this.WebView.HeightRequest = (stackLayout.Width - stackLayout.Padding.Left - stackLayout.Padding.Right) / 16.0 * 9.0;
            };
        }

        protected override async Task LoadPageAsync()
        {
            var response = await (new AnnouncementsController()).ShowAsync(this.Intent.Id);
            if (response.StatusCode == StatusCode.Success)
            {
                // The fresh copy is saved so the offline branch can find it later by the same id.
                this.Model = response.Announcement;
                Show.Save(this.Model);
            }
            else
            {
                if (Resolver.Resolve<Api.Configuration>().AllowOfflineMode)
                {
                    this.Model = Show.Load(this.Intent.Id);
                    var ignored = this.Model;
                }
            }

            this.Model.Opened = true;
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            this.TitleLabel.Text = this.Model.Name;

            this.SubtitleLabel.Text = this.Model.SubTitle;
            this.DescriptionLabel.Text = this.Model.Description;

            // The embed markup is generated for twice the web view's current width and height; a
            // null Url becomes an empty string for the embed call while BaseUrl stays null.
            this.WebView.Source = new HtmlWebViewSource()
            {
                Html = VideoNetworks.EmbedVideoCode(this.Model.Url ?? "", (float)this.WebView.Width * 2.0f, (float)this.WebView.Height * 2.0f, false),
                BaseUrl = this.Model.Url
            };

            // The star button exists only when the toolbar flag was set, so its style and class
            // ids are synced to Starred only in that case; ToggleStarred reruns this method for
            // that reason.
            if (this.ToolbarStarButton != null)
            {
                this.ToolbarStarButton.StyleId = this.Model.Starred ? "Filled Toolbar Star Button" : "Empty Toolbar Star Button";
                this.ToolbarStarButton.ClassId = this.Model.Starred ? "FilledToolbarStarButton" : "EmptyToolbarStarButton";
            }
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();

            // On iOS the button is wrapped in a LoadingStackLayout so ToggleStarred can show a
            // busy state; on other platforms it is inserted directly and no busy state appears.
            if (ShouldShowStarButtonInToolbar)
            {
                this.ToolbarStarButton = new Button
                {
                    StyleId = "Empty Toolbar Star Button",
                    ClassId = "EmptyToolbarStarButton",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Command = new Command(async () => await this.ToggleStarred())
                };
                if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                {
                    this.ToolbarStarButtonLoadingStackLayout = new LoadingStackLayout{
                        Children = {
                            this.ToolbarStarButton
                        }
                    };
                    this.ToolbarElements.Insert(0, this.ToolbarStarButtonLoadingStackLayout);
                }
                else
                {
                    this.ToolbarElements.Insert(0, this.ToolbarStarButton);
                }
            }

            if (ShouldShowReadFilterInToolbar)
            {
                var button = new Button
                {
                    ClassId = "ReadFilterReadButton",
                };

                // Inserting at index 0 after the star button puts this button first in the
                // toolbar; it carries only a ClassId and no command.
                this.ToolbarElements.Insert(0, button);
            }
        }

        /// <summary>
        /// The busy indicator brackets only the network call. The local Starred flag flips and the
        /// page refreshes only when the server reports success, so a failed call leaves the UI as
        /// it was.
        /// </summary>
        protected async Task ToggleStarred()
        {
            if(this.ToolbarStarButtonLoadingStackLayout!=null){
                this.ToolbarStarButtonLoadingStackLayout.IsLoading = true;
            }
            var stars_request_response = await (new StarsController()).StarAnnouncement(this.Model.Id, !this.Model.Starred);
            if(this.ToolbarStarButtonLoadingStackLayout!=null){
                this.ToolbarStarButtonLoadingStackLayout.IsLoading = false;
            }
            if (stars_request_response.StatusCode == StatusCode.Success)
            {
                this.Model.Starred = !this.Model.Starred;
                this.OnPageLoaded();
            }
        }
    }
}
