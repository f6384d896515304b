/*
 * Runs a workout on screen: a 16:9 video area with the workout's titles, a one-line exercise bar,
 * and a bottom area holding an SVG octagon progress ring, the timer and the control buttons.
 * SetupControls creates the views, SetupLayout arranges them and resizes them whenever the page
 * size changes, and SubscribeToWorkoutPlayerEvents attaches handlers to a WorkoutPlayer that
 * switch visibility, label text, style classes, the video and the octagon cell colours as the
 * workout moves through prepare, work, rest, pause, stop and done. Shared state links these parts:
 * currentExerciseVideo avoids reloading a video, fontScale is written during layout and read when
 * fonts are rescaled, and the octagon's SVG document is edited in place. A loading overlay shown
 * in OnPageLoading is hidden in OnPageLoaded once a Model exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using App.Platform;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using Ioc = App.Platform.Ioc;
using App.Platform.Media.Music;
using App.Platform.Utils;
using Excercise = Member.Base.Api.Models.Serialize.Excercise;
using Member.Base.Pages.Workouts;
using Member.Base.Services;
using Member.Base.Views;
using NodaTime;
using Xamarin.Forms;
using Label = Xamarin.Forms.Label;

namespace Member.Base.Pages.Workouts
{
    public class EscapeWorkoutPage : WorkoutPage
    {
        /// <summary>
        /// Side length of the three large corner buttons; the small previous/next buttons and the
        /// clock are 0.6 of it, so 54.
        /// </summary>
        protected static double buttonSize = 90;
        protected static double smallButtonSize = 0.6 * buttonSize;
        /// <summary>
        /// Largest edge of the octagon ring; OctagonSize shrinks it when the bottom area is short,
        /// and startButtonSize (176) sets the inner square used by the start button, timer and end
        /// label.
        /// </summary>
        protected static double defaultOctagonSize = 220;
        protected double startButtonSize = 0.8 * defaultOctagonSize;
        protected static double clockSize = 0.6 * buttonSize;
        /// <summary>
        /// Height kept free below the octagon and the centred controls when they are placed in the
        /// bottom layout.
        /// </summary>
        protected double octagonBottomPadding = 105;
        /// <summary>
        /// Written by OctagonSize on every layout pass and read by
        /// RescaleButtonsAccordingToOctagon, so fonts follow the last measured octagon; it stays 1
        /// until the first layout.
        /// </summary>
        protected double fontScale = 1;
        /// <summary>
        /// Index of the exercise whose media was last loaded by ShowVideoForExercise; -1 means
        /// none, so the next call always loads.
        /// </summary>
        protected int currentExerciseVideo = -1;

        protected const double padding = 10;
        protected const double nextExerciseLabelHeight = 30;

        public StackLayout VideoViewStackLayout { get; set; }
        public StackLayout NoVideoLogoImageLayout { get; set; }
        public View NotesLayout { get; set; }
        public CircleImage NoVideoLogoImage { get; set; }
        public RelativeLayout ExerciseInfoLayout { get; set; }
        public SvgView OctagonProgressbar { get; set; }
        public Button ExerciseInfoButton { get; set; }
        public StackLayout LabelsLayout { get; set; }
        public EscapeTitleLabel TitleLabel { get; set; }
        public Label SubtitleLabel { get; set; }
        public Label DescriptionLabel { get; set; }
        public Label NotesLabel { get; set; }
        public Label EndLabel { get; set; }
        public Label TimeRemainingLabel { get; set; }
        public RelativeLayout BottomLayout { get; set; }
        public Label ClockLabel { get; set; }
        public Image ClockImage { get; set; }
        public StackLayout LearnTheExerciseBanner { get; set; }
        public StackLayout LoadingStackLayout { get; set; } 
        protected RelativeLayout RelativeLayout;

        protected override void SetupControls()
        {
            base.SetupControls();

            if (!UseParentLogic) return;

            // A tap on the video switches it to the exercise's preview clip, or to the loop clip
            // when no preview URL exists, pauses the workout and shows the banner that invites the
            // user to learn the exercise.
            VideoView = new SmartVideoView
            {
                Autoplay = true,
                InputTransparent = true,
                VideoViewClickCommand = new Command(() =>
                {
                    if(Model.Excercises[workoutPlayer.CurrentExerciseIndex].PreviewVideo.PlayerUrl != null)
                    {
                        VideoView.Url = Model.Excercises[workoutPlayer.CurrentExerciseIndex].PreviewVideo.PlayerUrl;
                    }
                    else
                    {
                        VideoView.Url = Model.Excercises[workoutPlayer.CurrentExerciseIndex].LoopVideo.PlayerUrl;
                    }
                    
                    
                    PauseWorkout();
                    LearnTheExerciseBanner.IsVisible = true;
                })
            };

            // Shown instead of the video when the current exercise has no loop video file;
            // ShowVideoForExercise fills its Source.
            NoVideoLogoImage = new CircleImage { ClassId = "NoVideoLogoImage" };
            NoVideoLogoImageLayout = new StackLayout
            {
                Padding = new Thickness(45 ,0, 45, 0),
                BackgroundColor = Color.White,
                Children = { NoVideoLogoImage }
            };
            NoVideoLogoImage.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(OnShowPreviewImage) });

            TitleLabel = new EscapeTitleLabel();
            SubtitleLabel = new Label { ClassId = "Subtitle", StyleClass = new[] { "StackLayoutStackLayoutVideoViewStackLayoutTextLabelSubtitle" } };
            DescriptionLabel = new Label { ClassId = "Description", StyleClass = new[] { "StackLayoutStackLayoutVideoViewStackLayoutTextLabelDescription" } };
            NotesLabel = new Label { ClassId = "NotesValue", StyleClass = new[] { "NotesLayoutNotesValue" } };
            LabelsLayout = new StackLayout
            {
                ClassId = "Text",
                StyleClass = new[] { "StackLayoutStackLayoutVideoViewStackLayoutText" },
                Children = { TitleLabel, SubtitleLabel, DescriptionLabel }
            };
            VideoViewStackLayout = new StackLayout
            {
                ClassId = "VideoView",
                StyleClass = new[] { "StackLayoutStackLayoutVideoView" },
                Children =
                {
                    VideoView,
                    NoVideoLogoImageLayout,
                    LabelsLayout
                }
            };
            // A 35-unit strip laid over the top of the video; UpdateUIVisibility hides it again on
            // every player state change.
            LearnTheExerciseBanner = new StackLayout
            {
                ClassId = "LearnTheExercise",
                StyleClass = new[] { "StackLayoutStackLayoutVideoViewStackLayoutLearnTheExercise" },
                Children = { new Label { StyleClass = new[] { "StackLayoutStackLayoutVideoViewStackLayoutLearnTheExerciseLabel" }, Text = Localization.WorkoutPage.LearnExercice } }
            };

            VideoView.Children.Add(LearnTheExerciseBanner, 
                p => 0, p => 0, p => p.Width, p => 35);

            ExerciseInfoLayout = SetupExerciseInfoLayout();

            // The octagon is drawn from an embedded SVG whose cells are recoloured later by
            // UpdateOctagonStart, UpdateOctagonProgressbar and UpdateOctagonEnd.
            var svg = XDocument.Load(ResourceHelper.LoadStreamFromResource("Images/OctagonProgressbar.svg"));
            OctagonProgressbar = new SvgView
            {
                ClassId = "OctagonProgressbar",
                SourceXml = svg,
                Aspect = Aspect.AspectFill,
                HasShadow = false
            };

            EndLabel = new Label
            {
                ClassId = "End",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomLabelEnd" },
                Text = Localization.WorkoutPage.End
            };

            TimeRemainingLabel = new Label { ClassId = "TimeRemaining", StyleClass = new[] { "StackLayoutRelativeLayoutBottomLabelTimeRemaining" } };
            ClockLabel = new Label { ClassId = "Clock", StyleClass = new[] { "StackLayoutRelativeLayoutBottomLabelClock" } };
            ClockImage = new Image { ClassId = "Clock", StyleClass = new[] { "StackLayoutRelativeLayoutBottomImageClock" } };
    // Semi-transparent grey overlay with an enlarged spinner; InputTransparent is false so it also
    // blocks touches on the controls beneath while the page loads.
    LoadingStackLayout = new StackLayout
            {
    Children =
              {
                  new ActivityIndicator
                  { IsEnabled = true, IsRunning = true,
                      HorizontalOptions = LayoutOptions.CenterAndExpand,
                      VerticalOptions = LayoutOptions.CenterAndExpand,
                      Margin = 100,
                      WidthRequest = 100,
                      HeightRequest = 100,
                      Scale = 3
                  },
              },
                BackgroundColor = Color.FromRgba(200, 200, 200, 200),
                IsVisible = false,
                InputTransparent = false,
    };
        }

        /// <summary>
        /// Builds the bar under the video: the current exercise name fills the whole bar and the
        /// notes button sits as a square at its right edge.
        /// </summary>
        protected RelativeLayout SetupExerciseInfoLayout()
        {
            // This local padding of 3 hides the class constant of 10 inside this method only.
            var padding = 3;
            ExerciseInfoButton = new Button
            {
                ClassId = "ExerciseInfo",
                StyleClass = new[] { "StackLayoutRelativeLayoutExerciseInfoButtonExerciseInfo" },
                IsVisible = false,
                Command = new Command(() => NotesLayout.IsVisible = !NotesLayout.IsVisible)
            };

            var expansionForm = new RelativeLayout
            {
                ClassId = "ExerciseInfo",
                StyleClass = new[] { "StackLayoutRelativeLayoutExerciseInfo" },
                Children =
                {
                    { CurrentExerciseLabel, p => 0, p => 0, p => p.Width, p => p.Height }
                }
            };
            // The button is a square of side Height minus 6, inset 3 from the top and right; with
            // the 25-high bar set in SetupLayout it is 19 wide at x = Width - 22.
            expansionForm.Children.Add(ExerciseInfoButton,
                parent => parent.Width - (parent.Height - 2 * padding) - padding, parent => padding,
                parent => parent.Height - 2 * padding, parent => parent.Height - 2 * padding);
            return expansionForm;
        }

        /// <summary>
        /// Returns the octagon edge, min(220, parent height - 105), and as a side effect updates
        /// fontScale. For a parent 300 high the edge is 195, and with a font size factor of 1
        /// fontScale becomes 195 / 220 ≈ 0.886.
        /// </summary>
        protected double OctagonSize(RelativeLayout parent)
        {
            var size = Math.Min(defaultOctagonSize, parent.Height - octagonBottomPadding);
            fontScale =  size / defaultOctagonSize / Ioc.Resolver.Resolve<IDevice>().FontSizeFactor;
            return size;
        }

        /// <summary>
        /// Puts a large button in the lower-left slot, just above the next-exercise line.
        /// PreviewExercisesButton, PauseButton and ResumeButton all share this slot and
        /// UpdateUIVisibility shows exactly one of them.
        /// </summary>
        protected void AddLeftButton(RelativeLayout relativeLayout, Button button)
        {
            relativeLayout.Children.Add(button,
              parent => padding, parent => parent.Height - nextExerciseLabelHeight - buttonSize, parent => buttonSize, parent => buttonSize);
        }

        /// <summary>
        /// Mirror of AddLeftButton for the lower-right slot, shared by SelectTracksButton and
        /// StopButton, of which UpdateUIVisibility shows exactly one.
        /// </summary>
        protected void AddRightButton(RelativeLayout relativeLayout, Button button)
        {
            relativeLayout.Children.Add(button,
              parent => parent.Width - padding - buttonSize, parent => parent.Height - nextExerciseLabelHeight - buttonSize, parent => buttonSize, parent => buttonSize);
        }

        /// <summary>
        /// Lays out the bottom area with constraint lambdas re-evaluated on every layout. Children
        /// added later are drawn over earlier ones, so the notes overlay covers the octagon and
        /// labels, the buttons stay above the notes, and the loading overlay covers everything.
        /// </summary>
        protected RelativeLayout SetupBottomLayout()
        {
            RelativeLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                ClassId = "Bottom",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottom" }
            };
            RelativeLayout.Children.Add(NextExerciseLabel,
                p => 0, p => p.Height - nextExerciseLabelHeight, p => p.Width, p => nextExerciseLabelHeight);


            // Returns an x-position function for small button 0 or 1 so that the gaps between left
            // button, both small buttons and right button are equal. For width 400 the gap is (400
            // - 20 - 180 - 108) / 3 ≈ 30.67, giving x ≈ 130.67 and x ≈ 215.33.
            Func<int, Func<RelativeLayout, double>> smallButtonXPos = index => parent =>
            {
                var space = (parent.Width - 2 * padding - 2 * buttonSize - 2 * smallButtonSize) / 3;
                return padding + buttonSize + space + index * (space + smallButtonSize);
            };

            // The clock icon is centred horizontally, and its vertical centre matches the centre
            // of the large buttons (Height - 30 - 45); the label showing the minutes sits 3 units
            // lower on the same square.
            RelativeLayout.Children.Add(ClockImage,
                p => 0.5 * (p.Width - clockSize), p => p.Height - nextExerciseLabelHeight - 0.5 * buttonSize - 0.5 * clockSize, p => clockSize, p => clockSize);
            RelativeLayout.Children.Add(ClockLabel,
                p => 0.5 * (p.Width - clockSize), p => p.Height - nextExerciseLabelHeight - 0.5 * buttonSize - 0.5 * clockSize + 3, p => clockSize, p => clockSize);

            // OctagonSize is evaluated in each of the four constraints, which also refreshes
            // fontScale; the ring is centred in the part of the area above the 105-unit bottom
            // band.
            RelativeLayout.Children.Add(OctagonProgressbar,
                p => 0.5 * (p.Width - OctagonSize(p)), p => 0.5 * (p.Height - OctagonSize(p) - octagonBottomPadding), p => OctagonSize(p), p => OctagonSize(p));

            // TimerLabel, EndLabel and StartButton share one 176-unit square centred on the
            // octagon; visibility handlers decide which one shows.
            RelativeLayout.Children.Add(TimerLabel,
                p => 0.5 * (p.Width - startButtonSize), p => 0.5 * (p.Height - startButtonSize - octagonBottomPadding), p => startButtonSize, p => startButtonSize);

            RelativeLayout.Children.Add(EndLabel,
                p => 0.5 * (p.Width - startButtonSize), p => 0.5 * (p.Height - startButtonSize - octagonBottomPadding), p => startButtonSize, p => startButtonSize);

            // Section label fills the upper half of the inner square and the time-remaining label
            // the lower half, starting at the octagon's vertical centre.
            RelativeLayout.Children.Add(ExerciseSectionLabel,
                p => 0, p => 0.5 * (p.Height - startButtonSize - octagonBottomPadding), p => p.Width, p => 0.5 * startButtonSize);

            RelativeLayout.Children.Add(TimeRemainingLabel,
                p => 0, p => 0.5 * (p.Height - octagonBottomPadding), p => p.Width, p => 0.5 * startButtonSize);

            // Bottom padding of half the start button size keeps the end of the note text
            // scrollable above the controls drawn over it.
            NotesLayout = new ScrollView
            {
                IsVisible = false,
                ClassId = "NotesLayout",
                StyleClass = new[] { "NotesLayout" },
                Content = new StackLayout
                {
                    StyleClass = new[] { "NotesLayoutStackLayout" },
                    Padding = new Thickness(0, 0, 0, startButtonSize/2.0),
                    Children =
                     {
                            new Label { ClassId = "NotesTitle", StyleClass = new[] { "NotesLayoutNotesTitle" }, Text = Localization.WorkoutPage.Note + ":" },
                            NotesLabel
                    }
                }
            };
            RelativeLayout.Children.Add(NotesLayout,
                p => 0, p => 0, p => p.Width, p => p.Height);

            AddLeftButton(RelativeLayout, PreviewExercisesButton);
            AddLeftButton(RelativeLayout, PauseButton);
            AddLeftButton(RelativeLayout, ResumeButton);
            AddRightButton(RelativeLayout, SelectTracksButton);
            AddRightButton(RelativeLayout, StopButton);

            RelativeLayout.Children.Add(PrevExerciseButton,
              smallButtonXPos(0), parent => parent.Height - nextExerciseLabelHeight - 0.5 * buttonSize - 0.5 * smallButtonSize, parent => smallButtonSize, parent => smallButtonSize);
            RelativeLayout.Children.Add(NextExerciseButton,
              smallButtonXPos(1), parent => parent.Height - nextExerciseLabelHeight - 0.5 * buttonSize - 0.5 * smallButtonSize, parent => smallButtonSize, parent => smallButtonSize);
            RelativeLayout.Children.Add(StartButton,
              parent => 0.5 * (parent.Width - startButtonSize), parent => 0.5 * (parent.Height - startButtonSize - octagonBottomPadding), parent => startButtonSize, parent => startButtonSize);
 RelativeLayout.Children.Add(LoadingStackLayout,
              parent => 0, parent => 0, parent => parent.Width, parent => parent.Height);

            return RelativeLayout;
        }

        /// <summary>
        /// Stacks video area, exercise bar and bottom area, then sizes them on every size change
        /// because their heights depend on the page width.
        /// </summary>
        protected override void SetupLayout()
        {
            base.SetupLayout();

            BottomLayout = SetupBottomLayout();

            Content = new StackLayout
            {
                StyleClass = new[] { "PageStackLayout" },
                Children =
            {
                VideoViewStackLayout,
                new Grid
                {
                    Children = { ExerciseInfoLayout }
                },
                BottomLayout
            }
            };

            (Content as StackLayout).SizeChanged += (sender, e) =>
            {
                var ourStackLayout = Content as StackLayout;
                // Height for a 16:9 video at the content width, so 360 units of width give 202.5.
                VideoView.HeightRequest = ((ourStackLayout.Width - ourStackLayout.Padding.Left - ourStackLayout.Padding.Right) / 16.0) * 9;
                VideoViewStackLayout.HeightRequest = VideoView.HeightRequest;
                NoVideoLogoImageLayout.HeightRequest = VideoView.HeightRequest;
                NoVideoLogoImage.HeightRequest = VideoView.HeightRequest;

                ExerciseInfoLayout.HeightRequest = 25;

                // The bottom area takes whatever height is left after the video and the fixed
                // 25-unit exercise bar.
                BottomLayout.HeightRequest = ourStackLayout.Height - VideoViewStackLayout.HeightRequest - ExerciseInfoLayout.HeightRequest;
            };
        }

        /// <summary>
        /// Scales base font sizes by the current fontScale; with fontScale 0.886 the iOS start
        /// button gets round(52 × 0.886) = 46, the timer round(70 × 0.886) = 62 and the end label
        /// round(52 × 0.886) = 46.
        /// </summary>
        protected virtual void RescaleButtonsAccordingToOctagon()
        {
            var fontSize = Math.Round((Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? 52.0 : 44.0) * fontScale);

            // Spanish text is long. Resize the button.
            if (Localization.CurrentLanguageCode == "ES")
                fontSize = fontSize * 0.8;
            // The Spanish reduction is applied after rounding, so the start button size may carry
            // a fraction.
            StartButton.FontSize = fontSize;
            TimerLabel.FontSize = Math.Round(70 * fontScale);
            EndLabel.FontSize = Math.Round(52 * fontScale);
        }

        /// <summary>
        /// Shows the loading overlay, then subscribes the page's handlers to a temporary player
        /// with no workout and stops it, so that any handlers that Stop triggers run before the
        /// real player is created; the field is cleared again afterwards.
        /// </summary>
        protected override void OnPageLoading()
        {
            base.OnPageLoading();

            LoadingStackLayout.IsVisible = true;
            workoutPlayer = new WorkoutPlayer(null);
            SubscribeToWorkoutPlayerEvents(workoutPlayer);
            workoutPlayer.Stop();
            workoutPlayer = null;

            UpdateOctagonStart();
            RescaleButtonsAccordingToOctagon();
        }

        /// <summary>
        /// Without a Model the method returns before labels are filled and before the loading
        /// overlay is hidden.
        /// </summary>
        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            if (Model == null) return;

            UpdateUIPageLoaded();
            UpdateOctagonStart();

            LoadingStackLayout.IsVisible = false;
        }

        /// <summary>
        /// Fills the header labels from the Model; ClockLabel shows TotalTime in whole minutes by
        /// integer division, so 1250 seconds shows 20, and the preview button shows the exercise
        /// count.
        /// </summary>
        protected virtual void UpdateUIPageLoaded()
        {
            RescaleButtonsAccordingToOctagon();
            TitleLabel.Text = Model.Title;
            SubtitleLabel.Text = Model.SubTitle;
            DescriptionLabel.Text = Model.Description;
            ClockLabel.Text = (Model.TotalTime / 60).ToString();
            ExerciseSectionLabel.Text = Model.Title;
            PreviewExercisesButton.Text = Model.Excercises.Count.ToString();
        }

        private void OnShowPreviewImage()
        {
        }

        /// <summary>
        /// Derives every control's visibility from the player's stopped and paused flags; when
        /// running, the video shows only if the current exercise has a loop video file, otherwise
        /// the logo image shows.
        /// </summary>
        protected virtual void UpdateUIVisibility()
        {
            LabelsLayout.IsVisible = workoutPlayer.IsStopped;

            VideoView.IsVisible = !workoutPlayer.IsStopped && (workoutPlayer.CurrentExercise.LoopVideo.FileUrl != null);

            NoVideoLogoImageLayout.IsVisible = !workoutPlayer.IsStopped && (workoutPlayer.CurrentExercise.LoopVideo.FileUrl == null);
            LearnTheExerciseBanner.IsVisible = false;

            StartButton.IsVisible = workoutPlayer.IsStopped;
            TimerLabel.IsVisible = !workoutPlayer.IsStopped;
            EndLabel.IsVisible = false;

            // Notes are only hidden when stopping; while running, the exercise-start handler
            // decides whether the notes button and overlay stay visible.
            if (workoutPlayer.IsStopped)
            {
                NotesLayout.IsVisible = false;
                ExerciseInfoButton.IsVisible = false;
            }

            PreviewExercisesButton.IsVisible = workoutPlayer.IsStopped;
            SelectTracksButton.IsVisible = workoutPlayer.IsStopped;
            ResumeButton.IsVisible = !workoutPlayer.IsStopped && workoutPlayer.IsPaused;
            PauseButton.IsVisible = !workoutPlayer.IsStopped && !workoutPlayer.IsPaused;
            StopButton.IsVisible = !workoutPlayer.IsStopped;

            ClockLabel.IsVisible = workoutPlayer.IsStopped;
            ClockImage.IsVisible = workoutPlayer.IsStopped;

            PrevExerciseButton.IsVisible = !workoutPlayer.IsStopped;
            NextExerciseButton.IsVisible = !workoutPlayer.IsStopped;
        }

        /// <summary>
        /// Handlers are attached in this order and run in it for each event: the page-level
        /// handlers below, then timer, sound, music and video callbacks. For example, on exercise
        /// start the labels are updated before the video handler loads media.
        /// </summary>
        protected override void SubscribeToWorkoutPlayerEvents(WorkoutPlayer workoutPlayer)
        {

            // Global callbacks
            workoutPlayer.OnStart +=
                delegate
                {
                    UpdateUIVisibility();

                };
            workoutPlayer.OnPause +=
                delegate
                {
                    UpdateUIVisibility();
                };

            // Besides the video callback's ResumeAsync, resuming also restarts a paused video that
            // is not played through a web view.
            workoutPlayer.OnResume += async delegate
            {
                UpdateUIVisibility();
                await VideoView.ResumeNonWebViewPlayer();  // resume paused video when no webview player
            };

            // After stopping, the labels are cleared and the time-remaining line shows the full
            // workout time, 0 when TotalTime is null; "MM" formats total minutes, so 4500 seconds
            // show as 75:00.
            workoutPlayer.OnStop +=
               delegate
               {

                   UpdateUIVisibility();
                   UpdateOctagonStart();
                   CurrentExerciseLabel.Text = "";
                   NextExerciseLabel.Text = "";
                   if (Model != null)
                   {
                       TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, Duration.FromSeconds((Model.TotalTime ?? 0)).ToString("MM:ss", Localization.Culture));
                   }
               };

            // UpdateUIVisibility runs first and the lines after it override its result: the start
            // button and timer are hidden and EndLabel is shown. The octagon is drawn full and
            // then recoloured by UpdateOctagonEnd, and the rating service is told a workout was
            // completed.
            workoutPlayer.OnDone +=
                async delegate
                {
                    UpdateUIVisibility();
                    UpdateOctagonProgressbar(1);

                    CurrentExerciseLabel.Text = "";
                    NextExerciseLabel.Text = "";
                    TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, "00:00");

                    StartButton.IsVisible = false;
                    TimerLabel.IsVisible = false;
                    EndLabel.IsVisible = true;
                    NextExerciseLabel.Text = Localization.WorkoutPage.SelectAnother;

                    UpdateOctagonEnd();
                    await Ioc.Resolver.Resolve<RateMe>().EventWorkoutCompleted();
                };

            // Updates labels for the new exercise index. With 5 exercises, index 0 disables the
            // previous button and index 4 disables the next button and shows the last-exercise
            // text instead of the next exercise's name.
            workoutPlayer.OnExerciseStart +=
                delegate (int index)
                {
                    Excercise.Show excerciseChanged = workoutPlayer.Workout.Excercises[index];

                    // A note of only whitespace counts as no note, so the notes button is hidden
                    // and an open notes overlay is closed.
                    ExerciseInfoButton.IsVisible = !string.IsNullOrWhiteSpace(excerciseChanged.Note);
                    if (!ExerciseInfoButton.IsVisible)
                    {
                        NotesLayout.IsVisible = false;
                    }
                    NotesLabel.Text = excerciseChanged.Note;
                    CurrentExerciseLabel.Text = excerciseChanged.Name;
                    TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, Duration.FromSeconds(workoutPlayer.TimeRemaining).ToString("MM:ss", Localization.Culture));
                    PrevExerciseButton.IsEnabled = index > 0;
                    NextExerciseButton.IsEnabled = index + 1 < workoutPlayer.Workout.Excercises.Count;
                    if(index+1 < workoutPlayer.Workout.Excercises.Count)
                    {
                        NextExerciseLabel.Text = string.Format(Localization.WorkoutPage.NextPattern, workoutPlayer.Workout.Excercises[index + 1].Name);
                    }
                    else
                    {
                        NextExerciseLabel.Text = Localization.WorkoutPage.LastExercise;
                    }
                };

            SetupTimerCallbacks(workoutPlayer);
            SetupWorkoutSounds(workoutPlayer);
            SetupWorkoutMusicCallbacks(workoutPlayer);
            SetupWorkoutVideoCallbacks(workoutPlayer);
        }

        /// <summary>
        /// Loads media for exercise index, skipping the work if that index is already loaded. A
        /// downloaded copy of the loop video is used when the downloader has one keyed by the same
        /// URL; otherwise the remote URL is streamed. Exercises without a loop video file show an
        /// image instead and stop the player.
        /// </summary>
        protected async Task ShowVideoForExercise(int index)
        {
            if (currentExerciseVideo == index) return;
            currentExerciseVideo = index;

            var fileUrl = Model.Excercises[index].LoopVideo.FileUrl;

            if (fileUrl != null)
            {
                VideoView.IsVisible = true;
                if (NoVideoLogoImageLayout != null)
                    NoVideoLogoImageLayout.IsVisible =  NoVideoLogoImage.IsVisible = false;
                VideoView.VideoView.Playback.Muted = true;
                // Playback is muted and a short delay passes before the URL is set.
                await Task.Delay(10);
                // Try to use the downloaded file
                KeyValuePair<string, DownloadedFile>? cachedFile = Ioc.Resolver.Resolve<FileDownloader>().Files?.FirstOrDefault((pair) => pair.Key == fileUrl);
                string filePath = cachedFile.HasValue ? cachedFile.Value.Value?.Path : null;
                VideoView.Url = filePath ?? fileUrl;
                VideoView.VideoView.Playback.Loop = true;
                // The new loop video is paused again when loaded during a pause, so the player
                // state and the video agree.
                if (workoutPlayer.IsPaused)
                {
                    await VideoView.VideoView.PauseAsync();
                }
            }
            else
            {
                VideoView.IsVisible = false;
                if (NoVideoLogoImageLayout != null)
                    NoVideoLogoImageLayout.IsVisible = NoVideoLogoImage.IsVisible = true;

                Excercise.Show.LoopVideoHash loopVideo = Model.Excercises[index].LoopVideo;
                Excercise.Show.PreviewVideoHash previewVideo = Model.Excercises[index].PreviewVideo;
                // When either video entry is of kind "image", its URL is shown as a still,
                // preferring the loop entry's non-empty Url; otherwise the club image from
                // LoadNoVideoImage is used.
                if (loopVideo?.Kind == "image" || previewVideo?.Kind == "image")
                {
                    NoVideoLogoImage.Source = !string.IsNullOrEmpty(loopVideo?.Url) ? loopVideo?.Url : previewVideo?.Url;
                }
                else
                {
                    LoadNoVideoImage();
                }
                await VideoView.VideoView.StopAsync();
            }
        }

        /// <summary>
        /// Uses the image URL of the current club from the runtime session.
        /// </summary>
        protected virtual void LoadNoVideoImage()
        {
            NoVideoLogoImage.Source = Ioc.Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClub.ImageUrl;
        }


        protected void SetupWorkoutVideoCallbacks(WorkoutPlayer workoutPlayer)
        {
            workoutPlayer.OnExerciseStart +=
            async (index) =>
            {
                await ShowVideoForExercise(index);
            };

            // When rest begins after the last session and cycle of the current exercise, the next
            // exercise's media is loaded during the rest; the following exercise-start call then
            // finds the same index and returns early.
            workoutPlayer.OnRest +=
            async (session, cycles) =>
            {
                var currExercise = Model.Excercises[workoutPlayer.CurrentExerciseIndex];
                if (currExercise.Sessions == session && currExercise.Cycles == cycles)
                {
                    var preImageIndex = workoutPlayer.CurrentExerciseIndex + 1;
                    if (preImageIndex < Model.Excercises.Count)
                    {
                        await ShowVideoForExercise(preImageIndex);
                    }
                }
            };

            // Resetting currentExerciseVideo to -1 makes the next workout load its first
            // exercise's media even if it was the last one shown.
            workoutPlayer.OnStop +=
            delegate
            {
                VideoView.VideoView.StopAsync();
                currentExerciseVideo = -1;
            };

            workoutPlayer.OnPause +=
            delegate
            {
                VideoView.VideoView.PauseAsync();
            };

            workoutPlayer.OnResume +=
            delegate
            {
                VideoView.VideoView.ResumeAsync();
            };

            workoutPlayer.OnDone +=
            delegate
            {
                VideoView.VideoView.StopAsync();
            };
        }

        /// <summary>
        /// Updates the phase timer, the total time remaining and the octagon progress. The timer
        /// uses "mm", minutes within the hour, while the remaining time uses "MM", total minutes.
        /// Progress is elapsed over total: 1200 total and 900 remaining give 0.25.
        /// </summary>
        protected virtual void SetTimerTime(long seconds)
        {
            var time = Duration.FromSeconds(seconds);
            TimerLabel.Text = time.ToString("mm:ss", Localization.Culture);
            TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, Duration.FromSeconds(workoutPlayer.TimeRemaining).ToString("MM:ss", Localization.Culture));
            UpdateOctagonProgressbar(((double)(Model.TotalTime - workoutPlayer.TimeRemaining)) / Model.TotalTime.Value);
        }

        /// <summary>
        /// Phase handlers set the section text and swap the bottom layout's ClassId and StyleClass
        /// between Prepare, Work and Rest variants; every tick of any phase goes through
        /// SetTimerTime.
        /// </summary>
        protected virtual void SetupTimerCallbacks(WorkoutPlayer workoutPlayer)
        {
            workoutPlayer.OnPrepare +=
                 (session, cycles) =>
                 {
                     ExerciseSectionLabel.Text = Localization.WorkoutPage.Prepare;
                     BottomLayout.ClassId = "Bottom Prepare";
                     BottomLayout.StyleClass = new[] { "StackLayoutRelativeLayoutBottomPrepare" };
                 };

            workoutPlayer.OnPrepareTick +=
                 seconds =>
                 {
                     SetTimerTime(seconds);
                 };

            workoutPlayer.OnWork +=
                (session, cycles) =>
                {
                    var excercise = workoutPlayer.CurrentExercise;

                    // For set-and-rep exercises the section shows sessions as sets and cycles as
                    // reps, e.g. "Sets 3, Reps: 12", with the exercise notes on a line above when
                    // present.
                    if (workoutPlayer.CurrentExercise.Kind == Excercise.Show.KindEnum.Sets_Reps)
                    {
                        var excerciseText = Localization.WorkoutPage.Sets + " " + excercise.Sessions.ToString() + ", " + Localization.WorkoutPage.Reps + ": " + excercise.Cycles.ToString();
                        if (!string.IsNullOrEmpty(excercise.Notes))
                        {
                            excerciseText = excercise.Notes + "\n" + excerciseText;
                        }
                        ExerciseSectionLabel.Text = excerciseText;
                    }
                    else
                    {
                        ExerciseSectionLabel.Text = Localization.WorkoutPage.Work;
                    }

                    BottomLayout.ClassId = "Bottom Work";
                    BottomLayout.StyleClass = new[] { "StackLayoutRelativeLayoutBottomWork" };
                };

            workoutPlayer.OnWorkTick +=
                 seconds =>
                 {
                     SetTimerTime(seconds);
                 };

            workoutPlayer.OnRest +=
                 (session, cycles) =>
                 {
                     ExerciseSectionLabel.Text = Localization.WorkoutPage.Rest;

                     BottomLayout.ClassId = "Bottom Rest";
                     BottomLayout.StyleClass = new[] { "StackLayoutRelativeLayoutBottomRest" };
                 };

            workoutPlayer.OnRestTick +=
                 seconds =>
                 {
                     SetTimerTime(seconds);
                 };

            // Pause appends " Pause" to the current ClassId and resume removes it, so the phase
            // class set before pausing is kept.
            workoutPlayer.OnPause +=
                 delegate
                 {
                     BottomLayout.ClassId = BottomLayout.ClassId + " Pause";
                     TimerLabel.StyleClass = new[] { "StackLayoutRelativeLayoutBottomPauseLabelTimer" };
                 };

            workoutPlayer.OnResume +=
                 delegate
                 {
                     BottomLayout.ClassId = BottomLayout.ClassId.Replace(" Pause", "");
                     TimerLabel.StyleClass = new[] { "StackLayoutRelativeLayoutBottomLabelTimer" };
                 };

            // Stop and done both return the bottom layout to its plain style; only the stop
            // handler checks Model for null before reading the title.
            workoutPlayer.OnStop +=
                 delegate
                 {
                     if (Model != null) ExerciseSectionLabel.Text = Model.Title;

                     BottomLayout.ClassId = "Bottom Stop";
                     BottomLayout.StyleClass = new[] { "StackLayoutRelativeLayoutBottom" };
                     TimerLabel.StyleClass = new[] { "StackLayoutRelativeLayoutBottomLabelTimer" };

                 };

            workoutPlayer.OnDone +=
                 delegate
                 {
                     ExerciseSectionLabel.Text = Model.Title;
                     BottomLayout.ClassId = "Bottom Stop";
                     BottomLayout.StyleClass = new[] { "StackLayoutRelativeLayoutBottom" };
                 };
        }

        /// <summary>
        /// Fills the octagon's first TotalTime / 60 cells in black and the rest in grey, reading
        /// each cell's number from its id after the "cell_" prefix. With TotalTime 1200, cells 0 to
        /// 19 are filled; when TotalTime is null no cell is.
        /// </summary>
        protected void UpdateOctagonStart()
        {
            if (OctagonProgressbar == null) return;
            var nCellsFilled = (Model != null ? Model.TotalTime : 0) / 60;
            var svg = OctagonProgressbar.SourceXml;
            if (svg != null)
            {
                var svgOctagon = svg.Root.Elements().FirstOrDefault();
                foreach (var cell in svgOctagon?.Elements())
                {
                    var index = int.Parse(cell.Attribute("id").Value.Substring("cell_".Length));
                    var cellColor = index < nCellsFilled ? "#FF000000" : "#FF979797";
                    cell.Attribute("fill").Value = cellColor;
                }
            }
            // Reassigning SourceXml to the same document runs the view's setter again after the
            // cell attributes were edited in place.
            OctagonProgressbar.SourceXml = OctagonProgressbar.SourceXml;
        }

        /// <summary>
        /// Fills cells by progress from 0 to 1: with 40 cells, 0.5 gives floor(41 × 0.5) = 20, so
        /// cells 0 to 19 turn black and the rest translucent white; at 1 every cell is filled.
        /// </summary>
        protected void UpdateOctagonProgressbar(double progress)
        {
            if (OctagonProgressbar == null) return;
            var svg = OctagonProgressbar.SourceXml;
            if (svg != null)
            {
                var svgOctagon = svg.Root.Elements().FirstOrDefault();
                var cells = svgOctagon.Elements();
                var cellsFilled = (int)Math.Floor((cells.Count() + 1) * progress);
                foreach (var cell in cells)
                {
                    var index = int.Parse(cell.Attribute("id").Value.Substring("cell_".Length));
                    var cellColor = index < cellsFilled ? "#FF000000" : "#80FFFFFF";
                    cell.Attribute("fill").Value = cellColor;
                }
            }
            OctagonProgressbar.SourceXml = OctagonProgressbar.SourceXml;
        }

        /// <summary>
        /// Gives every cell of the octagon the same fill value once the workout is done.
        /// </summary>
        protected void UpdateOctagonEnd()
        {
            if (OctagonProgressbar == null) return;
            var svg = OctagonProgressbar.SourceXml;
            if (svg != null)
            {
                var svgOctagon = svg.Root.Elements().FirstOrDefault();
                foreach (var cell in svgOctagon?.Elements())
                {
                    cell.Attribute("fill").Value = "FF979797";
                }
            }
            OctagonProgressbar.SourceXml = OctagonProgressbar.SourceXml;
        }

        /// <summary>
        /// Supplies the music picker with localized title and done-button texts.
        /// </summary>
        protected override ISongsPicker ResolveSongsPicker()
        {
            return new ModernSongsPicker { Title = Localization.WorkoutPage.MusicPickerTitle, DoneButtonTitle = Localization.WorkoutPage.MusicPickerDone };
        }

    }
}
