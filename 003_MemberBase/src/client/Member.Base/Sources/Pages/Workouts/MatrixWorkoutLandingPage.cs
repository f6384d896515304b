/*
 * Builds a landing page for a workout or product on a RelativeLayout, stacking a color background,
 * price, a dark bottom band, time label, buttons, a grayscale copy of the background and the title
 * text. When a workout loads it fills in the title, both images and the total time, downloads the
 * workout content if it is missing while widening a progress bar, then fades the grayscale overlay
 * out over one second and switches navigation to a WorkoutPage. Tapping Start during this only
 * sets a flag that the new page receives as Autostart. SetupLayout places controls that
 * SetupControls creates, so those must exist first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using Xamarin.Forms;

using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;

using Member.Base.Views;

using SC = App.Platform.Commands;
using M = Member.Base.Api.Models;
using SM = Member.Base.Api.Models.Serialize;

using NodaTime;

using System.Linq.Expressions;

namespace Member.Base.Pages.Workouts
{
    public class MatrixWorkoutLandingPage: WorkoutLandingPage
    {
        /// <summary>
        /// Set only by the Start button's command and read when the page switches, so it records
        /// whether Start was tapped before the fade finished.
        /// </summary>
        protected bool startWorkout;

        protected EscapeTitleLabel EscapeTitleLabel { get; set; }

        protected Button PreviewExercisesButton { get; set; }
        protected Button SelectTracksButton { get; set; }

        protected CachedImage ColorBackgroundImage { get; set; }
        protected CachedImage GrayscaleBackgroundImage { get; set; }

        protected Label TotalTimeLabel { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            EscapeTitleLabel = new EscapeTitleLabel();

            ColorBackgroundImage = new CachedImage
            {
                BitmapOptimizations = false,
                Aspect = Aspect.AspectFill,
            };
            // Same image as the color one but grayscale; it is added above the buttons, and
            // InputTransparent lets taps pass through it to them while it still covers them.
            GrayscaleBackgroundImage = new CachedImage
            {
                BitmapOptimizations = false,
                BackgroundColor = Color.Gray,
                Aspect = Aspect.AspectFill,
                InputTransparent = true,
            };
            GrayscaleBackgroundImage.Transformations = new List<ITransformation>
            {
                new GrayscaleTransformation(),
            };

            TotalTimeLabel = new Label
            {
                ClassId = $"TotalTime",
            };

            // Start does not navigate here; navigation always happens when the splash fade
            // finishes, and this flag decides whether that page starts on its own.
            StartButton.Command = new Command(() => startWorkout = true);
        }

        /// <summary>
        /// Stacks the title label above a nested stack of subtitle, summary and description.
        /// </summary>
        protected override StackLayout SetupLabelsLayout()
        {
            return new StackLayout()
            {
                ClassId = $"Text",

                Children =
                {
                    EscapeTitleLabel,
                    new StackLayout
                    {
                        Children =
                        {
                            SubtitleLabel,
                            SummaryLabel,
                            DescriptionLabel,
                        },
                    },
                },
            };
        }

        protected override void SetupLayout()
        {
            // Children are added bottom to top, so later ones draw over earlier ones: the
            // grayscale image covers everything before it, and only the labels and progress bar
            // sit above it.
            Content = new RelativeLayout();

            var labelsLayout = SetupLabelsLayout();

            (Content as RelativeLayout).Children.Add(ColorBackgroundImage,
              Constraint.Constant(0),
              Constraint.Constant(0),
              Constraint.RelativeToParent((p) => p.Width),
              Constraint.RelativeToParent((p) => p.Height));

            // Price Tag

            (Content as RelativeLayout).Children.Add(PriceLabel,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Height));

            PreviewExercisesButton = new Button { ClassId = $"PreviewExercises" };
            SelectTracksButton = new Button { ClassId = $"SelectTracks" };

            var safeBottom = 60d;

            (Content as RelativeLayout).Children.Add(new StackLayout
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 128)
            },
                Constraint.Constant(0),
                Constraint.RelativeToParent((p) => p.Height - safeBottom - 17.5),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => 35));

            (Content as RelativeLayout).Children.AddCentered(TotalTimeLabel,
                (p) => p.Width * 0.5,
                (p) => p.Height - safeBottom - 86,
                137,
                86);

            (Content as RelativeLayout).Children.AddCentered(StartButton,
                (p) => p.Width * 0.5,
                (p) => p.Height - safeBottom,
                137,
                86);

            (Content as RelativeLayout).Children.AddCentered(PreviewExercisesButton,
                (p) => 0.5 * (0.5 * p.Width - 68.5),
                (p) => p.Height - safeBottom,
                100,
                63);

            (Content as RelativeLayout).Children.AddCentered(SelectTracksButton,
                (p) => p.Width - 0.5 * (0.5 * p.Width - 68.5),
                (p) => p.Height - safeBottom,
                100,
                63);

            (Content as RelativeLayout).Children.Add(BuyButton,
                    Constraint.RelativeToParent((p) => 0.5 * (p.Width - 100)),
                    Constraint.RelativeToParent((p) => p.Height - 20 - 100),
                    Constraint.RelativeToParent((p) => 100),
                    Constraint.RelativeToParent((p) => 100));

            (Content as RelativeLayout).Children.Add(GrayscaleBackgroundImage,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Height));

            (Content as RelativeLayout).Children.Add(labelsLayout,
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => 0.5 * p.Height));

            (Content as RelativeLayout).Children.Add(ProgressBarBackground,
                Constraint.RelativeToParent((p) => 0.5 * (p.Width - 300)),
                Constraint.RelativeToParent((p) => p.Height - safeBottom - 2),
                Constraint.RelativeToParent((p) => 300),
                Constraint.RelativeToParent((p) => 4));

            (Content as RelativeLayout).Children.Add(ProgressBar,
                Constraint.RelativeToParent((p) => 0.5 * (p.Width - 300)),
                Constraint.RelativeToParent((p) => p.Height - safeBottom - 2),
                Constraint.RelativeToParent((p) => 300),
                Constraint.RelativeToParent((p) => 4));
        }

        protected override void SplashAnimation()
        {
            // t runs from 0 to 1 over 1000 ms, so opacity drops from 1 to 0 and reveals the color
            // image underneath; navigation waits for the fade to end.
            GrayscaleBackgroundImage.Animate(
                 name: "PurchaseAnimation",
                 callback: t => GrayscaleBackgroundImage.Opacity = 1 - t,
                 length: 1000,
                 easing: null,
                 finished: (x, y) => this.SwitchToWorkoutPage());
        }

        protected void SwitchToWorkoutPage()
        {
            // The command is typed by the model it receives and the page it creates.
            var command = new SC.Navigation
                .SwitchNavigationCommand
                    <SM.Workout.Index, 
                     WorkoutPage>(
                        Navigation, 
                        null,
                        true);

            // Runs on the new WorkoutPage, passing the index's showModel and the Start flag as it
            // stands at switch time.
            command.WithCustomLambda((WorkoutPage page) =>
            {
                page.Model = (Model as SM.Workout.Index).showModel;
                page.Autostart = startWorkout;
            });

            command.Execute(Model as SM.Workout.Index);
        }

        protected override async void PageLoadedForWorkout()
        {
            base.PageLoadedForWorkout();

            EscapeTitleLabel.Text = Workout.Title;

            ColorBackgroundImage.Source = Workout.LandingImageSource;
            GrayscaleBackgroundImage.Source = Workout.LandingImageSource;

            // A missing TotalTime shows as zero; for example 125 seconds is formatted as 02:05.
            TotalTimeLabel.Text =
                Duration.FromSeconds(Workout.TotalTime ?? 0).ToString("MM:ss", Localization.Culture);

            // Start is hidden while content downloads so a workout cannot begin without it; both
            // branches end in the splash fade, so the switch only follows a finished download or
            // content already present.
            if (await Workout.ContentDownloaded() == false)
            {
                // Resets the bar to zero width before it becomes visible, so no earlier width
                // shows.
                UpdateProgressBar(0.0d);

                ProgressBar.IsVisible = true;
                ProgressBarBackground.IsVisible = true;

                StartButton.IsVisible = false;

                await Workout.DownloadContent(UpdateProgressBar);

                ProgressBar.IsVisible = false;
                ProgressBarBackground.IsVisible = false;

                StartButton.IsVisible = true;

                SplashAnimation();
            }
            else
            {
                SplashAnimation();
            }
        }

        /// <summary>
        /// progress is a fraction of the 300-unit track: 0.25 gives a bar 75 wide and 4 high at the
        /// bar's current position.
        /// </summary>
        protected override void UpdateProgressBar(double progress)
        {
            var progressWidth = 300d;
            var progressHeight = 4d;

            var progressRect = BoundsConstraint.FromExpression(() =>
                new Rectangle(ProgressBar.X, ProgressBar.Y, progress * progressWidth, progressHeight), null);

            // Replaces the bar's bounds constraint, and the forced layout applies the new width at
            // once instead of waiting for the next layout pass.
            RelativeLayout.SetBoundsConstraint(ProgressBar, progressRect);

            (Content as RelativeLayout).ForceLayout();
        }

        /// <summary>
        /// A product has no workout content to download, so only the title is set from the product
        /// name.
        /// </summary>
        protected override void PageLoadedForProduct()
        {
            base.PageLoadedForProduct();

            EscapeTitleLabel.Text = Product.Name;

            // Marks the page itself with a ClassId of Product.
            ClassId = "Product";
        }
    }
}
