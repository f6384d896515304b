/*
 * Runs a timed workout screen: a 16:9 video strip on top, the workout's title texts, and a bottom
 * area with a countdown, a segmented ring of overall progress and the control buttons.
 * SetupControls builds the controls and SetupLayout places them by constraints relative to the
 * page size. OnPageLoading fills texts from Intent, and OnPageLoaded overwrites them from Model.
 * SubscribeToWorkoutPlayerEvents hangs handlers on a WorkoutPlayer so that its phase, tick and
 * exercise events drive visibility, labels, videos and the ring. Every tick goes through
 * SetTimerTime, which invalidates Progressbar; the repaint reads Model.TotalTime and
 * workoutPlayer.TimeRemaining to redraw the ring.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using App.Platform.Media.Music;
using Member.Base.Api.Models.Serialize.Excercise;
using Member.Base.Services;
using NodaTime;
using App.Platform.Forms;
using System.ComponentModel;
using SkiaSharp.Views.Forms;

namespace Member.Base.Pages.Workouts
{
    public class MatrixWorkoutPage : WorkoutPage
    {
        /// <summary>
        /// Written by OctagonSize as size / 220. For a parent 285 high, the size is 180 and the
        /// scale is about 0.82.
        /// </summary>
        protected double fontScale = 1;
        /// <summary>
        /// Index of the exercise whose video is loaded. -1 means none yet, so the first call to
        /// ShowVideoForExercise always loads.
        /// </summary>
        protected int currentExerciseVideo = -1;

        protected const double padding = 10;
        protected const double buttonSize = 90;
        protected const double smallButtonSize = 54;
        protected const double nextExerciseLabelHeight = 30;
        protected const double defaultOctagonSize = 220;
        protected const double startButtonSize = 176;
        protected const double clockSize = 54;
        protected const double octagonBottomPadding = 105;

        public SkiaSharp.Views.Forms.SKCanvasView Progressbar { get; set; }
        public FFImageLoading.Forms.CachedImage BackgroundImageControl { get; set; }
        public StackLayout VideoViewStackLayout { get; set; }
        public StackLayout NoVideoLogoImageLayout { get; set; }
        public Image NoVideoLogoImage { get; set; }
        public RelativeLayout ExerciseInfoLayout { get; set; }
        public SvgView OctagonProgressbar { get; set; }

        public Button ExerciseInfoButton { get; set; }
        public StackLayout LabelsLayout { get; set; }

        public Views.EscapeTitleLabel TitleLabel { get; set; }
        public Label SubtitleLabel { get; set; }
        public Label DescriptionLabel { get; set; }
        public Label EndLabel { get; set; }
        public Label TimeRemainingLabel { get; set; }
        public Label ExerciseCountLabel { get; set; }
        public RelativeLayout BottomLayout { get; set; }

        public StackLayout LearnTheExerciseBanner { get; set; }
        public Label TotalTimeLabel { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            BackgroundImageControl = new FFImageLoading.Forms.CachedImage
            {
                BitmapOptimizations = false,
                Aspect = Aspect.AspectFill
            };

            TitleLabel = new Views.EscapeTitleLabel();

            SubtitleLabel = new Label() { ClassId = "Subtitle" };

            DescriptionLabel = new Label() { ClassId = "Description" };

            ExerciseCountLabel = new Label() { ClassId = "ExerciseCount" };

            VideoView = new SmartVideoView
            {
                Autoplay = true,
                VideoViewClickCommand = new Command(() =>
                {
                    // Tapping the video switches to the current exercise's preview video, or to
                    // its loop video when there is no preview. It then pauses the workout and
                    // shows the banner. UpdateUIVisibility hides the banner again on the next
                    // start, pause, resume or stop.
                    if (Model.Excercises[workoutPlayer.CurrentExerciseIndex].PreviewVideo.PlayerUrl != null)
                        VideoView.Url = Model.Excercises[workoutPlayer.CurrentExerciseIndex].PreviewVideo.PlayerUrl;
                    else
                        VideoView.Url = Model.Excercises[workoutPlayer.CurrentExerciseIndex].LoopVideo.PlayerUrl;

                    PauseWorkout();
                    LearnTheExerciseBanner.IsVisible = true;
                })
            };

            LearnTheExerciseBanner = new StackLayout
            {
                ClassId = "LearnTheExercise",
                Children = { new Label { Text = Localization.WorkoutPage.LearnExercice } }
            };

            // The banner is pinned to the top of the video view, full width and 35 high.
            VideoView.Children.Add(LearnTheExerciseBanner,
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => 35));

            EndLabel = new Label { ClassId = "End", Text = Localization.WorkoutPage.End };
            TimeRemainingLabel = new Label { ClassId = "TimeRemaining" };

            BottomLayout = new RelativeLayout();

            NoVideoLogoImage = new Image{ ClassId = "NoVideoLogoImage" };

            NoVideoLogoImageLayout = new StackLayout
            {
                Padding = new Thickness(45, 0, 45, 0),
                BackgroundColor = Color.White,
                Children = { NoVideoLogoImage }
            };

            Progressbar = new SkiaSharp.Views.Forms.SKCanvasView();
            // Repaints happen when UpdateOctagonProgressbar invalidates the surface.
            Progressbar.PaintSurface += OnCanvasViewPaintSurface;

            TotalTimeLabel = new Label { ClassId = "TotalTime" };
        }

        /// <summary>
        /// Draws 12 ring segments of 30 degrees each, starting at the top (-90). Each segment
        /// leaves a 1.5 degree gap at both ends, so 27 degrees of each are stroked. Arcs before the
        /// progress angle are drawn in translucent dark grey. The rest are drawn in translucent
        /// white.
        /// </summary>
        private void OnCanvasViewPaintSurface(Object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs args)
        {
            var info = args.Info;
            var canvas = args.Surface.Canvas;
            canvas.Clear();

            const int bar = 60;

            var paint = new SkiaSharp.SKPaint { Style = SkiaSharp.SKPaintStyle.Stroke, Color = Color.FromRgba(40, 40, 40, 128).ToSKColor(), StrokeWidth = bar, IsAntialias = true  };
            var paint2 = new SkiaSharp.SKPaint { Style = SkiaSharp.SKPaintStyle.Stroke, Color = Color.FromRgba(255, 255, 255, 90).ToSKColor(), StrokeWidth = bar, IsAntialias = true  };
            var circle = new SkiaSharp.SKPath();

            var cx = info.Width / 2;
            var cy = bar / 2;

            // The oval is inset by half the 60 stroke width, so the thick stroke stays inside the
            // canvas.
            var rect = new SkiaSharp.SKRect(bar / 2, bar / 2, info.Width - bar / 2, info.Height - bar / 2);

            float progress = 0;
            // Turns the elapsed fraction into an angle. With TotalTime 600 and 450 remaining, the
            // fraction is 0.25 and the angle is 0, a quarter turn from the top.
            if (Model != null && workoutPlayer != null)
                progress = -90 + 360f * (Model.TotalTime - workoutPlayer.TimeRemaining).Value / Model.TotalTime.Value;

            var divides = 12;
            for (int i = 0; i < divides; ++i)
            {
                var degree = 360f / divides;
                var padding = 1.5f;
                var start = -90f + i * degree;

                // Picks the segment that holds the progress angle. The last segment also matches
                // when progress reaches 270, which is a full ring. Earlier segments fall to the
                // else branch and collect into the elapsed path.
                if (start <= progress && (start + degree > progress || i == divides - 1))
                {
                    // Maps the position inside the 30 degree segment onto its 27 visible degrees.
                    // At progress 15 in segment start 0: prog = 0 + 1.5 + 0.5 * 27 = 15.
                    var prog = start + padding + ((progress - start) / degree * (degree - padding * 2));
                    circle.AddArc(rect, start + padding, prog - start - padding);
                    canvas.DrawPath(circle, paint);

                    // Once the elapsed path is drawn, a new path starts with the unfinished
                    // remainder of this segment. Every later segment is appended to it.
                    circle = new SkiaSharp.SKPath();
                    circle.AddArc(rect, prog, start + degree - padding - prog);
                }
                else
                    circle.AddArc(rect, start + padding, degree - 2 * padding);
            }

            // Draws the remaining part. At full progress the remainder arc has zero sweep, so the
            // whole ring shows as elapsed.
            canvas.DrawPath(circle, paint2);
        }

        /// <summary>
        /// Puts the title above a nested stack holding the subtitle and the description.
        /// SetupLayout gives this the top half of the page.
        /// </summary>
        protected StackLayout SetupLabelsLayout()
        {
            var layout = new StackLayout { ClassId = "Text" };
            layout.Children.Add(TitleLabel);
            layout.Children.Add(new StackLayout
            {
                Children = { SubtitleLabel, DescriptionLabel }
            });
            return layout;
        }

        /// <summary>
        /// The info button starts hidden and reuses the video's click command, so tapping it
        /// behaves like tapping the video. The current exercise label fills the whole returned
        /// layout.
        /// </summary>
        protected RelativeLayout SetupExerciseInfoLayout()
        {
            CurrentExerciseLabel = new Label { ClassId = "CurrentExercise" };

            ExerciseInfoButton = new Button
            {
                ClassId = "ExerciseInfo",
                IsVisible = false,
                Command = VideoView.VideoViewClickCommand
            };

            // Arrange
            var layout = new RelativeLayout { ClassId = "ExerciseInfo" };

            layout.Children.Add(CurrentExerciseLabel,
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Height)
            );
            return layout;
        }

        /// <summary>
        /// Keeps the ring at most 220 and shrinks it so that 105 stays free below it. This also
        /// updates fontScale.
        /// </summary>
        protected double OctagonSize(RelativeLayout parent)
        {
            var size = Math.Min(defaultOctagonSize, parent.Height - octagonBottomPadding);
            fontScale = size / defaultOctagonSize;
            return size;
        }

        /// <summary>
        /// Children added later are drawn over earlier ones, so the background goes first and
        /// VideoView last. Vertically the page splits into the video (width * 9 / 16), the 30-high
        /// info strip, and BottomLayout taking the rest. At width 360: video 0–202.5, info
        /// 202.5–232.5, bottom from 232.5.
        /// </summary>
        protected override void SetupLayout()
        {
            base.SetupLayout();

            Content = new RelativeLayout();

            (Content as RelativeLayout).Children.Add(
                BackgroundImageControl,
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Height));

            var labelsLayout = SetupLabelsLayout();
            (Content as RelativeLayout).Children.Add(labelsLayout,
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Height * 0.5));

            ExerciseInfoLayout = SetupExerciseInfoLayout();
            (Content as RelativeLayout).Children.Add(ExerciseInfoLayout,
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => p.Width / 16 * 9),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => nextExerciseLabelHeight));

            // The main button row is centred 60 above the page bottom.
            const int bottomPadding = 60;

            (Content as RelativeLayout).Children.AddCentered(TotalTimeLabel,
                (p) => 0.5 * p.Width,
                (p) => p.Height - bottomPadding - 86,
                137, 86);

            (Content as RelativeLayout).Children.Add(BottomLayout,
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => p.Width / 16 * 9 + nextExerciseLabelHeight),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Height - p.Width / 16 * 9 - nextExerciseLabelHeight));


            (Content as RelativeLayout).Children.Add(new StackLayout { BackgroundColor = Color.FromRgba(0, 0, 0, 128) },
                 Constraint.RelativeToParent((p) => 0),
                    Constraint.RelativeToParent((p) => p.Height - bottomPadding - 52.5 / 3),
                    Constraint.RelativeToParent((p) => p.Width),
                    Constraint.RelativeToParent((p) => 35));

            (Content as RelativeLayout).Children.AddCentered(StartButton,
                (p) => 0.5 * p.Width,
                (p) => p.Height - bottomPadding,
                137, 86);

            (Content as RelativeLayout).Children.AddCentered(PreviewExercisesButton,
                (p) => 0.5 * (0.5 * p.Width - 68.5),
                (p) => p.Height - bottomPadding,
                100, 63);

            (Content as RelativeLayout).Children.AddCentered(SelectTracksButton,
                (p) => p.Width - 0.5 * (0.5 * p.Width - 68.5),
                (p) => p.Height - bottomPadding,
                100, 63);

            (Content as RelativeLayout).Children.AddCentered(StopButton,
                (p) => 0.2 * p.Width,
                (p) => p.Height - bottomPadding,
                137, 86);

            (Content as RelativeLayout).Children.AddCentered(PauseButton,
                (p) => 0.8 * p.Width,
                (p) => p.Height - bottomPadding,
                137, 86);

            (Content as RelativeLayout).Children.AddCentered(ResumeButton,
                (p) => 0.8 * p.Width,
                (p) => p.Height - bottomPadding,
                137, 86);

            // The next-exercise text is 200 wide and keeps the 10 padding from the right edge. The
            // exercise count mirrors it on the left.
            BottomLayout.Children.Add(NextExerciseLabel,
                 Constraint.RelativeToParent((p) => p.Width - 200 - padding),
                 Constraint.RelativeToParent((p) => 15),
                 Constraint.RelativeToParent((p) => 200),
                 Constraint.RelativeToParent((p) => 50));

            BottomLayout.Children.Add(ExerciseCountLabel,
                 Constraint.RelativeToParent((p) => padding),
                 Constraint.RelativeToParent((p) => 15),
                 Constraint.RelativeToParent((p) => 200),
                 Constraint.RelativeToParent((p) => 50));

            BottomLayout.Children.AddCentered(PrevExerciseButton,
                (p) => 50,
                (p) => p.Height - bottomPadding - 60,
                84, 56);

            BottomLayout.Children.AddCentered(NextExerciseButton,
                (p) => p.Width - 50,
                (p) => p.Height - bottomPadding - 60,
                84, 56);

            // TimerLabel and Progressbar share a centre and the 220 square, so the countdown sits
            // inside the ring. The section label is placed 40 higher.
            BottomLayout.Children.AddCentered(TimerLabel,
                (p) => p.Width * 0.5,
                (p) => (p.Height - 60) * 0.5,
                defaultOctagonSize, defaultOctagonSize);

            BottomLayout.Children.AddCentered(ExerciseSectionLabel,
                (p) => p.Width * 0.5,
                (p) => (p.Height - 60) * 0.5 - 40,
                100, 100);

                        BottomLayout.Children.AddCentered(Progressbar,
                (p) => p.Width * 0.5,
                (p) => (p.Height - 60) * 0.5,
                defaultOctagonSize, defaultOctagonSize);

                                    (Content as RelativeLayout).Children.Add(
                VideoView,
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => 0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Width / 16 * 9));
        }

        protected void RescaleButtonsAccordingToOctagon()
        {
        }

        /// <summary>
        /// Start stays disabled until the full Model is loaded. Intent texts are shown meanwhile. A
        /// missing TotalTime shows as 00:00.
        /// </summary>
        protected override void OnPageLoading()
        {
            base.OnPageLoading();

            StartButton.IsEnabled = false;

            TitleLabel.Text = Intent.Title;
            SubtitleLabel.Text = Intent.SubTitle;
            DescriptionLabel.Text = Intent.Description;
            BackgroundImageControl.Source = Intent.LandingImageSource;
            // In NodaTime, "MM" is total minutes while "mm" is minutes within the hour. 3900
            // seconds shows here as 65:00, but as 05:00 with "mm:ss" in SetTimerTime.
            TotalTimeLabel.Text = Duration.FromSeconds(Intent.TotalTime ?? 0).ToString("MM:ss", Localization.Culture);
            
            // A throwaway player with the page's handlers is subscribed and stopped while Model
            // may still be null. The field is then cleared again. The OnStop handler in
            // SetupTimerCallbacks checks Model for null for this reason.
            workoutPlayer = new WorkoutPlayer(null);
            SubscribeToWorkoutPlayerEvents(workoutPlayer);
            workoutPlayer.Stop();
            workoutPlayer = null;
            UpdateOctagonStart();
            RescaleButtonsAccordingToOctagon();
        }

        /// <summary>
        /// Replaces the Intent texts and image with those of the loaded Model and enables Start.
        /// </summary>
        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            StartButton.IsEnabled = true;

            BackgroundImageControl.Source = Model.LandingImageSource;

            TitleLabel.Text = Model.Title;
            SubtitleLabel.Text = Model.SubTitle;
            DescriptionLabel.Text = Model.Description;
        }

        /// <summary>
        /// Every visibility follows from IsStopped and IsPaused, so workoutPlayer must be set. When
        /// stopped, the &amp;&amp; at the video check skips CurrentExercise.
        /// </summary>
        protected void UpdateUIVisibility()
        {
            BottomLayout.IsVisible = !workoutPlayer.IsStopped;
            VideoView.IsVisible = !workoutPlayer.IsStopped && workoutPlayer.CurrentExercise.LoopVideo.FileUrl != null;

            ExerciseInfoLayout.IsVisible = !workoutPlayer.IsStopped;
            LearnTheExerciseBanner.IsVisible = false;

            StartButton.IsVisible = workoutPlayer.IsStopped;
            TimerLabel.IsVisible = !workoutPlayer.IsStopped;
            EndLabel.IsVisible = false;

            PreviewExercisesButton.IsVisible = workoutPlayer.IsStopped;
            SelectTracksButton.IsVisible = workoutPlayer.IsStopped;

            ResumeButton.IsVisible = !workoutPlayer.IsStopped && workoutPlayer.IsPaused;
            PauseButton.IsVisible = !workoutPlayer.IsStopped && !workoutPlayer.IsPaused;
            StopButton.IsVisible = !workoutPlayer.IsStopped;
            PrevExerciseButton.IsVisible = !workoutPlayer.IsStopped;
            NextExerciseButton.IsVisible = !workoutPlayer.IsStopped;
        }

        /// <summary>
        /// Besides these handlers, the four Setup calls at the end add more handlers to the same
        /// events. So one OnPause updates visibility, the section label and the video.
        /// </summary>
        protected override void SubscribeToWorkoutPlayerEvents(WorkoutPlayer workoutPlayer)
        {
            workoutPlayer.OnStart += () =>
            {
                UpdateUIVisibility();
            };
            workoutPlayer.OnPause += () =>
            {
                UpdateUIVisibility();
            };
            workoutPlayer.OnResume += async () =>
            {
                UpdateUIVisibility();
                await VideoView.ResumeNonWebViewPlayer();
            };
            workoutPlayer.OnStop += () =>
            {
                UpdateUIVisibility();
                UpdateOctagonStart();
            };
            // After the shared visibility update, this handler hides Start and the timer and shows
            // the end label. Without those overrides the stopped state would offer Start again.
            workoutPlayer.OnDone += async () =>
            {
                UpdateUIVisibility();

                UpdateOctagonProgressbar(1);

                CurrentExerciseLabel.Text = "";
                NextExerciseLabel.Text = "";

                // The remaining time shows zero directly instead of being computed from the
                // player.
                TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, "00:00");

                StartButton.IsVisible = false;
                TimerLabel.IsVisible = false;
                EndLabel.IsVisible = true;

                NextExerciseLabel.Text = Localization.WorkoutPage.SelectAnother;

                UpdateOctagonEnd();

                await global::App.Platform.Ioc.Resolver.Resolve<RateMe>().EventWorkoutCompleted();
            };

            // For index 2 of 5 exercises: count "3/5", both buttons enabled, and the next label
            // names exercise 3. At index 4, Next is disabled and the last-exercise text is shown.
            workoutPlayer.OnExerciseStart += (index) =>
            {
                CurrentExerciseLabel.Text = workoutPlayer.Workout.Excercises[index].Name;
                ExerciseCountLabel.Text = (index + 1).ToString() + "/" + workoutPlayer.Workout.Excercises.Count.ToString() + " " + Localization.WorkoutPage.Exercises;

                TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, Duration.FromSeconds(workoutPlayer.TimeRemaining).ToString("MM:ss", Localization.Culture));

                PrevExerciseButton.IsEnabled = index > 0;
                NextExerciseButton.IsEnabled = (index + 1) < workoutPlayer.Workout.Excercises.Count;

                if (index + 1 < workoutPlayer.Workout.Excercises.Count)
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
        /// Skips work when the index is already loaded. The pre-load during rest relies on this, so
        /// the next exercise start does not reload its video.
        /// </summary>
        protected async Task ShowVideoForExercise(int index)
        {
            if (currentExerciseVideo == index)
                return;

            currentExerciseVideo = index;

            var videoUrl = Model.Excercises[index].LoopVideo.FileUrl;

            if (videoUrl != null)
            {
                VideoView.IsVisible = true;
                NoVideoLogoImageLayout.IsVisible = false;
                VideoView.VideoView.Playback.Muted = true;
                // Plays the downloaded local file found in the downloader's Files by the loop
                // video URL, muted and looping.
                var path = global::App.Platform.Ioc.Resolver.Resolve<global::App.Platform.Utils.FileDownloader>().Files[videoUrl].Path;
                VideoView.Url = path;
                VideoView.VideoView.Playback.Loop = true;
                // A video loaded while paused is paused at once, so it doesn't run during the
                // pause.
                if (workoutPlayer.IsPaused)
                    await VideoView.VideoView.PauseAsync();
            }
            else
            {
                // Without a loop video, the club logo replaces the video and playback stops.
                VideoView.IsVisible = false;
                NoVideoLogoImageLayout.IsVisible = true;
                LoadNoVideoImage();
                await VideoView.VideoView.StopAsync();
            }
        }

        protected virtual void LoadNoVideoImage()
        {
            NoVideoLogoImage.Source = global::App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClub.ImageUrl;
        }

        protected void SetupWorkoutVideoCallbacks(WorkoutPlayer workoutPlayer)
        {
            workoutPlayer.OnExerciseStart += async (int index) => await ShowVideoForExercise(index);
            // Pre-loads the next exercise's video during the rest after the last session and
            // cycle. With Sessions 3 and Cycles 10, only the rest at (3, 10) does so. On the final
            // exercise there is nothing to load.
            workoutPlayer.OnRest += async (long session, long cycles) =>
            {
                var excercise = Model.Excercises[workoutPlayer.CurrentExerciseIndex];
                if ((excercise.Sessions == session) && (excercise.Cycles == cycles))
                {
                    int nextIndex = workoutPlayer.CurrentExerciseIndex + 1;
                    if (nextIndex < Model.Excercises.Count)
                        await ShowVideoForExercise(nextIndex);
                }
            };
            workoutPlayer.OnStop += () => VideoView.VideoView.StopAsync();
            workoutPlayer.OnPause += () => VideoView.VideoView.PauseAsync();
            workoutPlayer.OnResume += () => VideoView.VideoView.ResumeAsync();
            workoutPlayer.OnDone += () => VideoView.VideoView.StopAsync();
        }

        /// <summary>
        /// The countdown shows the current phase's seconds. The remaining label, the ring and the
        /// page Title use the whole workout's remaining time. The ring fraction is (TotalTime -
        /// TimeRemaining) / TotalTime.
        /// </summary>
        protected void SetTimerTime(long seconds)
        {
            var d = Duration.FromSeconds(seconds);
            TimerLabel.Text = d.ToString("mm:ss", Localization.Culture);

            TimeRemainingLabel.Text = string.Format(Localization.WorkoutPage.TimeRemainingPattern, Duration.FromSeconds(workoutPlayer.TimeRemaining).ToString("MM:ss", Localization.Culture));
            UpdateOctagonProgressbar((double)(Model.TotalTime - workoutPlayer.TimeRemaining).Value / Model.TotalTime.Value);

            d = Duration.FromSeconds(workoutPlayer.TimeRemaining);
            Title = d.ToString("mm:ss", Localization.Culture);
        }

        /// <summary>
        /// Each phase sets the section label text and tags BottomLayout.ClassId with "Bottom" plus
        /// the phase name. Ticks from every phase go through SetTimerTime.
        /// </summary>
        protected void SetupTimerCallbacks(WorkoutPlayer workoutPlayer)
        {
            workoutPlayer.OnPrepare += (session, cycles) =>
            {
                ExerciseSectionLabel.Text = Localization.WorkoutPage.Prepare;
                BottomLayout.ClassId = "Bottom Prepare";
            };
            workoutPlayer.OnPrepareTick += (seconds) =>
            {
                SetTimerTime(seconds);
            };
            workoutPlayer.OnWork += (session, cycles) =>
            {
                var excercise = workoutPlayer.CurrentExercise;
                // Sets/reps exercises show, for example, "<Sets> 3, <Reps>: 10", with any notes on
                // a line above. Other kinds show the plain work text.
                if (workoutPlayer.CurrentExercise.Kind == Show.KindEnum.Sets_Reps)
                {
                    var text = Localization.WorkoutPage.Sets + " " + excercise.Sessions.ToString() + ", " +
                               Localization.WorkoutPage.Reps + ": " + excercise.Cycles.ToString();

                    if (!string.IsNullOrEmpty(excercise.Notes))
                        text = excercise.Notes + "\n" + text;

                    ExerciseSectionLabel.Text = text;
                }
                else
                    ExerciseSectionLabel.Text = Localization.WorkoutPage.Work;

                BottomLayout.ClassId = "Bottom Work";
                    
            };
            workoutPlayer.OnWorkTick += (seconds) =>
            {
                SetTimerTime(seconds);
            };
            workoutPlayer.OnRest += (session, cycles) =>
            {
                ExerciseSectionLabel.Text = Localization.WorkoutPage.Rest;
                BottomLayout.ClassId = "Bottom Rest";
            };
            workoutPlayer.OnRestTick += (seconds) =>
            {
                SetTimerTime(seconds);
            };
            workoutPlayer.OnPause += () =>
            {
                ExerciseSectionLabel.Text = Localization.WorkoutPage.Pause;
                BottomLayout.ClassId = "Bottom Pause";
            };
            workoutPlayer.OnResume += () =>
            {
                // Restores the phase from the exercise player's state string. A state "work" gives
                // the label "WORK" and the ClassId "Bottom Work". The state must be non-empty,
                // since state[0] is read.
                var state = workoutPlayer.ExercisePlayer.CurrentState;
                ExerciseSectionLabel.Text = state.ToUpper();
                BottomLayout.ClassId = "Bottom " + Char.ToUpper(state[0]) + state.Substring(1);
            };
            workoutPlayer.OnStop += () =>
            {
                // Model can still be null when the stop comes from the throwaway player in
                // OnPageLoading.
                if (Model != null)
                    ExerciseSectionLabel.Text = Model.Title;
                BottomLayout.ClassId = "Bottom Stop";
            };
            workoutPlayer.OnDone += () =>
            {
                ExerciseSectionLabel.Text = Model.Title;
                BottomLayout.ClassId = "Bottom Stop";
            };
        }

        protected void UpdateOctagonStart()
        {
        }

        /// <summary>
        /// Requests a repaint. OnCanvasViewPaintSurface computes the ring itself from Model and
        /// workoutPlayer.
        /// </summary>
        protected void UpdateOctagonProgressbar(double progress)
        {
            Progressbar.InvalidateSurface();
        }

        protected void UpdateOctagonEnd()
        {
        }

        /// <summary>
        /// Supplies the music picker with localized title and done-button texts.
        /// </summary>
        protected override ISongsPicker ResolveSongsPicker()
        {
            return new ModernSongsPicker() { Title = Localization.WorkoutPage.MusicPickerTitle, DoneButtonTitle = Localization.WorkoutPage.MusicPickerDone };
        }
    }
}
