/*
 * Shows one workout as a looping video with its title, subtitle and description below, loading the
 * workout by the intent's WorkoutId and reporting playback completion and end percent to the stats
 * API. SetupControls creates the labels and the scroll view that SetupLayout then nests
 * BottomLayout into, so it has to run first. The loading, loaded and failed layouts only swap the
 * children of BottomLayout, while the video and separator stay in place. OnPageLoaded copies the
 * fetched Model into the labels, the video and the optional toolbar star button, and ToggleStarred
 * re-runs it after a successful star change.
 */
using System.Threading.Tasks;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Controllers.Stats;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Api.Models.Stars.Touch;
using static Member.Base.Api.Models.Stats.Create.Request;
using Member.Base.Cells;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Pages;
using App.Platform.Forms;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using App.Platform.Utils;

namespace Member.Base.Pages.Workouts
{
    [Provides(typeof(VideoWorkoutPage))]
    public class VideoWorkoutPage : AsyncContentPageWithIntent<PreviewExercisesPage.IntentType>
    {
        /// <summary>
        /// Static, so the flags are shared by every instance; they are read only in SetupToolbar,
        /// so a change affects only pages whose toolbar is built afterwards.
        /// </summary>
        public static bool ShouldShowStarButtonInToolbar = false;
        public static bool ShouldShowReadFilterInToolbar = false;

        public SmartVideoView VideoView { get; set; } = new SmartVideoView {IsLoopEnabled = true};

        /// <summary>
        /// Set only when the page disappears, so a Closed status is reported as a workout end only
        /// while leaving the page; nothing here resets it to false.
        /// </summary>
        private bool _isClose;

        public VideoWorkoutPage()
        {
            ShouldKeepScreenActive = true;
        }

        public StackLayout BottomLayout { get; set; }

        public BoxView Separator { get; set; }

        public ScrollView BottomScrollView { get; set; }

        public Label TitleLabel { get; set; }

        public Label SubtitleLabel { get; set; }

        public Label DescriptionLabel { get; set; }

        /// <summary>
        /// Stays null unless the star button is shown on iOS; ToggleStarred checks for null before
        /// toggling the spinner.
        /// </summary>
        public LoadingStackLayout ToolbarStarButtonLoadingStackLayout { get; set; } = null;

        protected Show Model { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            TitleLabel = new Label()
            {
                StyleClass = new[] { "StackLayoutLabelTitleLabel" },
                ClassId = "TitleLabel"
            };

            SubtitleLabel = new Label()
            {
                ClassId = "SubtitleLabel"
            };

            DescriptionLabel = new Label()
            {
                StyleClass = new[] { "StackLayoutLabelDescriptionLabel" },
                ClassId = "DescriptionLabel"
            };

            BottomScrollView = new ScrollView()
            {
                ClassId = "BottomScroller",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        protected override async void OnDisappearing()
        {
            // The flag is set before the pause is awaited, so a Closed status raised during the
            // pause is already treated as the end of the workout.
            _isClose = true;
            await VideoView.Pause();

            base.OnDisappearing();
        }

        /// <summary>
        /// Relies on Model being loaded, because both branches send Model.Id.
        /// </summary>
        private void PlaybackStatusChanged(VideoNetworksStatus status)
        {
            if (status == VideoNetworksStatus.Completed)
            {
                StatsController.TrackWorkoutEvent(TickHash.OperationNameEnum.PlayVideo, Model.Id);
            }
            else if (status == VideoNetworksStatus.Closed && _isClose)
            {
                // Percent is a fraction; for example 0.456 becomes 45.6, and the int cast
                // truncates it to 45.
                var percent = (int) (VideoView.Percent * 100f);
                StatsController.TrackWorkoutEvent(TickHash.OperationNameEnum.WorkoutEnd, Model.Id, percent);
            }
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            VideoView.VerticalOptions = LayoutOptions.Start;
            VideoView.StatusChanged += PlaybackStatusChanged;

            BottomLayout = new StackLayout
            {
                StyleClass = new[] { "StackLayoutStackLayoutText" },
                ClassId = "Text",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            BottomScrollView.Content = BottomLayout;

            Separator = new BoxView()
            {
                StyleClass = new[] { "Separator" },
                ClassId = "Separator",
                StyleId = "Separator"
            };

            // The negative spacing makes each child overlap the previous one by 10 units.
            Content = new StackLayout
            {
                Spacing = -10,
                Children =
                {
                    VideoView,
                    Separator,
                    BottomScrollView,
                }
            };

            (Content as StackLayout).LayoutChanged += OnRootStackLayoutChanged;
        }

        /// <summary>
        /// Keeps the video at 16:9 across the root layout's inner width; a width of 360 with zero
        /// padding gives 360 / 16 * 9 = 202.5.
        /// </summary>
        protected virtual void OnRootStackLayoutChanged(object sender, System.EventArgs args)
        {
            var rootLayout = Content as StackLayout;
            VideoView.HeightRequest = (rootLayout.Width - rootLayout.Padding.Left - rootLayout.Padding.Right) / 16.0 * 9.0;
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            TitleLabel.Text = Model.Title;
            SubtitleLabel.Text = Model.SubTitle;
            DescriptionLabel.Text = Model.Description;

            // The button's style tracks Model.Starred, so after a toggle the call from
            // ToggleStarred switches it between filled and empty.
            if (ToolbarStarButton != null)
            {
                ToolbarStarButton.StyleId = Model.Starred ? "Filled Toolbar Star Button" : "Empty Toolbar Star Button";
                ToolbarStarButton.ClassId = Model.Starred ? "FilledToolbarStarButton" : "EmptyToolbarStarButton";
                var styleClass = Model.Starred ? "ToolbarLayoutButtonFilledToolbarStarButton" : "ToolbarLayoutButtonEmptyToolbarStarButton";
                ToolbarStarButton.StyleClass = new[] { $"{styleClass}" };
            }

            VideoView.ThumbnailUrl = Model.LandingImageUrl;
            VideoView.Url = Model.VideoUrl;
        }

        protected override void SetupLoadingLayout()
        {
            // Clearing first leaves only the current state's views in BottomLayout, whichever
            // state was shown before.
            BottomLayout.Children.Clear();
            BottomLayout.Children.Add(ActivityIndicator);
        }

        protected override void SetupLoadedLayout()
        {
            BottomLayout.Children.Clear();
            BottomLayout.Children.Add(new StackLayout
            {
                ClassId = "TitleLayout",
                Children =
                {
                    TitleLabel,
                    SubtitleLabel
                }
            });

            BottomLayout.Children.Add(new StackLayout
            {
                ClassId = "DescriptionLayout",
                Children =
                {
                    DescriptionLabel
                }
            });
        }

        protected override void SetupFailedLayout()
        {
            BottomLayout.Children.Clear();
            BottomLayout.Children.Add(PageLoadFailedView);
        }

        protected async override Task LoadPageAsync()
        {
            // Model is replaced with the fetched workout, which every later handler reads.
            Model = (await new WorkoutsController().ShowAsync(Intent.WorkoutId)).Workout;
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();

            // Both buttons are inserted at index 0, so when both flags are set the read filter
            // button, added later, ends up first and the star button second.
            if (ShouldShowStarButtonInToolbar)
            {
                ToolbarStarButton = new Button
                {
                    StyleId = "Empty Toolbar Star Button",
                    ClassId = $"EmptyToolbarStarButton",
                    StyleClass = new[] { $"ToolbarLayoutButtonEmptyToolbarStarButton" },
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Command = new Command(async () => await ToggleStarred())
                };

                // Only iOS wraps the button in a LoadingStackLayout, so the busy indicator in
                // ToggleStarred appears on iOS alone.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ToolbarStarButtonLoadingStackLayout = new LoadingStackLayout 
                    {
                        Children = { ToolbarStarButton }
                    };

                    ToolbarElements.Insert(0, ToolbarStarButtonLoadingStackLayout);
                }
                else
                {
                    ToolbarElements.Insert(0, ToolbarStarButton);
                }
            }

            if (ShouldShowReadFilterInToolbar)
            {
                Button readFilterReadButton = new Button
                {
                    StyleClass = new[] { "ToolbarLayoutButtonReadFilterReadButton" },
                    ClassId = "ReadFilterReadButton"
                };
                ToolbarElements.Insert(0, readFilterReadButton);
            }
        }

        /// <summary>
        /// Asks the server for the opposite of the current starred state and flips the local flag
        /// only when the reply is Ok, so a failed request leaves the button as it was.
        /// </summary>
        protected async Task ToggleStarred()
        {
            if (ToolbarStarButtonLoadingStackLayout != null)
            {
                ToolbarStarButtonLoadingStackLayout.IsLoading = true;
            }

            Response response = await new StarsController().StarWorkout(Model.Id, !Model.Starred);

            // The spinner is cleared before the status is checked, so it also stops when the
            // server refuses the change.
            if (ToolbarStarButtonLoadingStackLayout != null)
            {
                ToolbarStarButtonLoadingStackLayout.IsLoading = false;
            }

            if (response.StatusCode == App.Platform.Api.StatusCode.Ok)
            {
                Model.Starred = !Model.Starred;
                // Re-running OnPageLoaded restyles the star button, but it also reassigns the
                // labels and the video thumbnail and URL from Model.
                OnPageLoaded();
            }
        }
    }
}
