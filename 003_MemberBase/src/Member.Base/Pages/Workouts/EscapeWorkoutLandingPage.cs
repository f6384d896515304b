/*
 * Landing page for a single workout or product that replaces the title with its own label in the
 * text stack. When a workout loads and its content is not yet on the device, it hides the
 * background and the start button and shows a progress bar, which UpdateProgressBar resizes while
 * the download runs. Afterwards it restores those controls and plays the splash animation. It then
 * tries an Android-only swap of the background to a cached image file. A view event is recorded
 * only if the page is at the top of the navigation stack.
 */
using App.Platform.Providers;
using Member.Base.Api.Models.Serialize.User;
using Member.Base.Models;
using System.Linq;
using System.Threading.Tasks;
using Member.Base.Resources;
using Member.Base.Services;
using Member.Base.Views;
using Xamarin.Forms;
using Resolver = App.Platform.Ioc.Resolver;

namespace Member.Base.Pages.Workouts
{
    public class EscapeWorkoutLandingPage : WorkoutLandingPage
    {
        public EscapeTitleLabel EscapeTitleLabel { get; set; }
        protected override void SetupControls()
        {
            base.SetupControls();
            EscapeTitleLabel = new EscapeTitleLabel();
        }

        protected override StackLayout SetupLabelsLayout()
        {
            var textLayout = new StackLayout
            {
                StyleClass = new[] { nameof(StackLayout) + "Text" },
                ClassId = "Text",
                Children = { EscapeTitleLabel, SubtitleLabel, SummaryLabel, DescriptionLabel }
            };
            return textLayout;
        }

        /// <summary>
        /// Because this is async void, callers continue as soon as the first await is reached,
        /// before any download finishes.
        /// </summary>
        protected override async void PageLoadedForWorkout()
        {
            base.PageLoadedForWorkout();
            EscapeTitleLabel.Text = Workout.Title;
            var isContentDownloaded = await Workout.ContentDownloaded();
            if (!isContentDownloaded)
            {
                // Keeps the background invisible until the download completes and the splash
                // animation runs.
                BackgroundImageControl.Opacity = 0;
                UpdateProgressBar(0);
                ProgressBar.IsVisible = true;
                ProgressBarBackground.IsVisible = true;
                StartButton.IsVisible = false;
                // DownloadContent reports its progress through UpdateProgressBar.
                await Workout.DownloadContent(UpdateProgressBar);
                ProgressBar.IsVisible = false;
                ProgressBarBackground.IsVisible = false;
                StartButton.IsVisible = true;
                SplashAnimation();
            }
            else
            {
                BackgroundImageControl.Opacity = 1;
            }
            TrySetImageFromCache();
            // Tracks the view only while this page is topmost. If Navigation or its stack is null,
            // the comparison is false and nothing is tracked.
            if (Navigation?.NavigationStack?.LastOrDefault() == this)
            {
                var curUser = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser;

                Api.Controllers.Stats.StatsController.TrackWorkoutEvent(Api.Models.Stats.Create.Request.TickHash.OperationNameEnum.View, Workout.Id);
                Resolver.Resolve<IAnalyticsServiceProvider>().TrackEvent(GetType().Name, this.ToEventDictionary(curUser.Id, Workout.Id, Workout.CategoryName, Workout.Title));
            }
        }

        protected override Task LoadPageAsync()
        {
            return base.LoadPageAsync();
        }

        /// <summary>
        /// Progress is a fraction of the bar's full width. In a RelativeLayout, 0.5 gives a bar 100
        /// wide that starts at the left edge of a centred 200 by 30 area.
        /// </summary>
        protected override void UpdateProgressBar(double progress)
        {
            if (Content is RelativeLayout contentLayout)
            {
                var progressWidth = 200d;
                var progressHeight = 30d;
                // The constraint is an expression evaluated at layout time, and ForceLayout
                // applies the new width immediately.
                RelativeLayout.SetBoundsConstraint(ProgressBar,
                    BoundsConstraint.FromExpression(() => new Rectangle((Content.Width - progressWidth) / 2, (Content.Height - progressHeight) / 2, progress * progressWidth, progressHeight), null)
                );
                contentLayout.ForceLayout();
            }

            else
            {
                // Otherwise the bar's width follows the measured width of its background.
                var totalWidth = ProgressBarBackground.Width;
                ProgressBar.WidthRequest = progress * totalWidth;
            }
        }

        protected override void PageLoadedForProduct()
        {
            base.PageLoadedForProduct();
            EscapeTitleLabel.Text = Product.Name;
            // Marks the page as a product so that styles and the ClassId can tell it apart from a
            // workout page.
            StyleClass = new[] { nameof(Product) };
            ClassId = nameof(Product);
        }

        private void TrySetImageFromCache()
        {
            // Runs on the main thread because it sets a UI control's source. It changes the image
            // only on Android, and only when the downloader already holds a file for the landing
            // image URL.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    if (!string.IsNullOrEmpty(Workout.LandingImageUrl))
                    {
                        var fr = Resolver.Resolve<App.Platform.Utils.FileDownloader>();
                        if (fr.Files.TryGetValue(Workout.LandingImageUrl, out var file))
                        {
                            BackgroundImageControl.Source = file.Path;
                        }
                    }
                }
            });
        }
    }
}
