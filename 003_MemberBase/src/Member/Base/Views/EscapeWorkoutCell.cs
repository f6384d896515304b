/*
 * Shows a workout or product tile. It adds a clock, a buy badge and a bottom progress bar to the
 * base cell, and the tap navigation is chosen in SetupUI from the static
 * ShouldShowVideoPageImmediately. That flag is read during construction, so changing it affects
 * only cells built afterwards. OnModelUpdated fills the cell from a workout, restyles it and
 * starts a content download. For a product it instead hides the star and clock and shows the buy
 * badge.
 */
using App.Platform.Api;
using App.Platform.Commands.Navigation;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Stats;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Serialize.Workout;
using static Member.Base.Api.Models.Stats.Create.Request;
using Member.Base.Api.Models.Stars;
using Member.Base.Commands;
using Member.Base.Models.Settings;
using Member.Base.Pages.Workouts;
using System;
using Xamarin.Forms;

namespace Member.Base.Views
{
	[Provides(typeof (EscapeWorkoutCell))]
    public class EscapeWorkoutCell : EscapeCell
    {
        public object Model { get; set; }
        public Image ClockImage { get; set; }
        public Label ClockLabel { get; set; }
        public Image BuyImage { get; set; }

        public StackLayout ProgressBar { get; set; }
        public StackLayout ProgressBarBackground { get; set; }
        public WorkoutsPage WorkoutsPage { get; set; }
        /// <summary>
        /// Static and shared by all cells; it is read once per cell in SetupUI.
        /// </summary>
        public static bool ShouldShowVideoPageImmediately { get; set; }

        /// <summary>
        /// The clock label sits 2 px below the clock image so the number overlays the icon. The
        /// progress bar and its background share one 4 px strip, at y 96 for a 100 px cell, and the
        /// bar is added last so it draws on top.
        /// </summary>
        protected override void AddChildrenAndLayout(double width, double height)
        {
            base.AddChildrenAndLayout(width, height);
            int progressBarHeight = 4;
            Children.Add(ClockImage, new Rectangle(10, 10, 40, 40), AbsoluteLayoutFlags.None);
			Children.Add(ClockLabel, new Rectangle(10, 12, 40, 40), AbsoluteLayoutFlags.None);
			Children.Add(BuyImage, new Rectangle(width - 45, 5, 40, 40), AbsoluteLayoutFlags.None);
			Children.Add(ProgressBarBackground, new Rectangle(0, height - progressBarHeight, width, progressBarHeight), AbsoluteLayoutFlags.None);
			Children.Add(ProgressBar, new Rectangle(0, height - progressBarHeight, width, progressBarHeight), AbsoluteLayoutFlags.None);
        }

		protected override void SetupUI()
		{
			base.SetupUI();

            ClockImage = new Image {
                StyleClass = new[] { "EscapeWorkoutCellImageClockImage" },
                ClassId = "ClockImage",
            };

            ClockLabel = new Label {
                StyleClass = new[] { "EscapeWorkoutCellLabelClockLabel" },
				ClassId = "ClockLabel",
			};

			BuyImage = new Image {
				StyleClass = new[] { "EscapeWorkoutCellImageBuyImage" },
				ClassId = "BuyImage",
                StyleId = "BUY",
                IsVisible = false
            };

            ProgressBarBackground = new StackLayout {
                StyleClass = new[] { "EscapeWorkoutCellStackLayoutProgressBar" },
                ClassId = "ProgressBarBackground",
                IsVisible = false
            };

            ProgressBar = new StackLayout
            {
                StyleClass = new[] { "EscapeWorkoutCellStackLayoutProgressBarBackground" },
                ClassId = "ProgressBar",
                IsVisible = false
            };

            // The handlers read Model and WorkoutsPage when tapped, so they follow later model
            // updates without being rebuilt.
            if (ShouldShowVideoPageImmediately)
            {
                GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command<object>((object o) => {
                    var workout = Model as Api.Models.Serialize.Workout.Index;
                    if (workout != null && workout.ItemType == Api.Models.Serialize.Workout.Index.ItemTypeEnum.Video)
                    {
                        // Video workouts open VideoWorkoutPage with only the workout id. Every
                        // other model pushes WorkoutLandingPage with the model and WorkoutsPage.
                        new NavigationCommand<PreviewExercisesPage.IntentType, VideoWorkoutPage>(Navigation, null, true) { }.Execute(new PreviewExercisesPage.IntentType { WorkoutId = workout.Id });
                    }
                    else
                    {
                        new PushNavigationCommand<WorkoutLandingPage>(Navigation, page => { page.Model = Model; page.WorkoutsPage = WorkoutsPage; }).Execute(null);
                    }
                }) });
            }
            else
            {
			    GestureRecognizers.Add(new TapGestureRecognizer() { Command = new PushNavigationCommand<WorkoutLandingPage>(Navigation, page => { page.Model = Model; page.WorkoutsPage = WorkoutsPage; }) });
            }
		}

		/// <summary>
		/// Starred is flipped before the request and the response is not inspected, so the local
		/// state and styles change whatever the call returns. The AddFavorite event is tracked only
		/// when the workout becomes starred.
		/// </summary>
		protected async override void StarButtonClick()
		{
			if (Model is Api.Models.Serialize.Workout.Index)
			{
				var workout = Model as Api.Models.Serialize.Workout.Index;

				workout.Starred = !workout.Starred;
				await LoadingLayout.WaitFor(new StarsController().StarWorkout(workout.Id, workout.Starred));

				UpdateStyles(workout);
				if (workout.Starred)
					StatsController.TrackWorkoutEvent(TickHash.OperationNameEnum.AddFavorite, workout.Id);
			}
		}

		/// <summary>
		/// Progress is a fraction of the cell width, so 0.25 on a 200 px cell gives a 50 px bar.
		/// </summary>
		protected void UpdateProgressBar(double progress)
		{
			AbsoluteLayout.SetLayoutBounds(ProgressBar, new Rectangle(ProgressBar.X, ProgressBar.Y, progress * this.Width, ProgressBar.Height));
		}

		/// <summary>
		/// Model must be a workout, because the continuation reads workout without a null check.
		/// OnModelUpdated only calls this for workouts.
		/// </summary>
		protected void DownloadWorkoutContent()
		{
			var workout = Model as Api.Models.Serialize.Workout.Index;
			WorkoutSettings.ForWorkout(workout.Id).ContinueWith(task =>
			{
				// The continuation may run off the UI thread, so the label and visibility work is
				// marshalled to the main thread.
				Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
				{
					// The bar is shown only while content is missing: it is reset to zero, then
					// grown by the download's progress callback, then hidden again.
					if (!await workout.ContentDownloaded())
					{
						UpdateProgressBar(0);
						ProgressBar.IsVisible = true;
						ProgressBarBackground.IsVisible = true;
						await workout.DownloadContent(this.UpdateProgressBar);
						ProgressBar.IsVisible = false;
						ProgressBarBackground.IsVisible = false;
					}
				});
			});
		}

        public virtual void OnModelUpdated(object model)
		{
			Model = model;

			if (Model is Api.Models.Serialize.Workout.Index)
			{
                var workout = Model as Api.Models.Serialize.Workout.Index;

				TitleLabel.Text = workout.Title;
                // A null TotalTime shows 0.
                ClockLabel.Text = (workout.TotalTime.GetValueOrDefault() / 60).ToString();
                // LogoUrl is preferred, and LandingImageSource is used only when LogoUrl is null.
                BackgroundImage.Source = workout.LogoUrl ?? workout.LandingImageSource;
                UpdateStyles(workout);

				DownloadWorkoutContent();
			}
            
            // Nothing in the workout branch makes these views visible again, so a cell reused for
            // a workout after a product keeps them hidden.
            if (Model is Member.Base.Api.Models.Serialize.ContentProviderProduct.Index)
            {
                LoadingLayout.IsVisible = false;
                ClockImage.IsVisible = false;
                ClockLabel.IsVisible = false;
                BuyImage.IsVisible = true;

                var contentProviderProduct = Model as Member.Base.Api.Models.Serialize.ContentProviderProduct.Index;

                BackgroundImage.Source = contentProviderProduct.LogoUrl;
                TitleLabel.Text = contentProviderProduct.Name;
                ClassId = "Product";
            }
		}

		/// <summary>
		/// ClassId is built with leading spaces, so a starred private workout gets " Starred
		/// Private" and a plain one gets "".
		/// </summary>
		protected void UpdateStyles(Api.Models.Serialize.Workout.Index workout)
		{
			ClassId = "";
			if (workout.Starred)
			{
				ClassId += " Starred";
			}
            if (workout.Visibility == Api.Models.Serialize.Workout.Index.VisibilityEnum.Private)
            {
                ClassId += " Private";
            }

            if (StarButton != null)
			{
				StarButton.StyleId = workout.Starred ? "Filled Star Button" : "Empty Star Button";
				StarButton.StyleClass = new [] { workout.Starred ? "EscapeCellStarredLoadingStackLayoutButton" : "EscapeCellLoadingStackLayoutButton" };
			}
		}
    }
}
