/*
 * Plays one workout, loaded by the intent's Id, through a WorkoutPlayer that is ticked by a
 * RepeatingTimer, with buttons to start, pause, resume, stop and step between exercises.
 * LoadPageAsync first builds the music queue from the per-workout song settings, may autostart,
 * and then fetches the workout model. Subclasses hook in through SubscribeToWorkoutPlayerEvents,
 * ResolveSongsPicker and ResolveMusicQueue. When UseParentLogic is false, SetupControls creates no
 * controls at all. A running workout is stopped when the page disappears or the application is
 * minimized. Play and skip actions are reported to StatsController.
 */
using App.Platform.Api;
using App.Platform.Commands.Navigation;
using App.Platform.Forms;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using App.Platform.Media.Music;
using App.Platform.Services;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Controllers.Stats;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Extensions;
using Member.Base.Models.Settings;
using Plugin.Calendars.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Essentials;
using Application = App.Platform.Forms.Application;

namespace Member.Base.Pages.Workouts
{
    [Provides(typeof(WorkoutPage))]
    public partial class WorkoutPage : AsyncContentPageWithIntent<Api.Models.Serialize.Workout.Index>
    {
        #region Constructor

        public WorkoutPage()
        {
            Title = Localization.WorkoutPage.Title;

            // The handler only stops a workout that has been started, because StopWorkout
            // dereferences workoutPlayer.
            Resolver.Resolve<Application>().OnApplicationMinimized += () =>
            {
                if (workoutPlayer != null) {
                    StopWorkout();
                }
            };
        }

        #endregion

        #region Fields

        /// <summary>
        /// When true, LoadPageAsync calls StartWorkout right after the music queue is built.
        /// </summary>
        public bool Autostart;

        /// <summary>
        /// Bound to the current player's Tick. Pausing stops it and resuming starts it again.
        /// </summary>
        protected RepeatingTimer timer;
        protected WorkoutPlayer workoutPlayer;

        private WorkoutPlayer prevSubscribedWorkoutPlayer;
        /// <summary>
        /// A player waiting for its music callbacks. LoadPageAsync and OnPickMusicTracksClicked
        /// take it and clear the field once the queue has been rebuilt.
        /// </summary>
        private WorkoutPlayer prevMustSubscribeWorkoutPlayer;

        #endregion

        #region Public Properties

        public Show Model { get; set; }

        public SmartVideoView VideoView
        {
            get;
            set;
        }

        public Button StartButton
        {
            get;
            set;
        }

        public Button PauseButton
        {
            get;
            set;
        }

        public Button ResumeButton
        {
            get;
            set;
        }

        public Button StopButton
        {
            get;
            set;
        }

        public Button PreviewExercisesButton
        {
            get;
            set;
        }

        public Button SelectTracksButton
        {
            get;
            set;
        }

        public Button PrevExerciseButton
        {
            get;
            set;
        }

        public Button NextExerciseButton
        {
            get;
            set;
        }

        public Label CurrentExerciseLabel
        {
            get;
            set;
        }

        public Label NextExerciseLabel
        {
            get;
            set;
        }

        public Label TimerLabel
        {
            get;
            set;
        }

        public Label ExerciseSectionLabel
        {
            get;
            set;
        }

        #endregion

        #region ContentPage Implementation

        protected override void SetupControls()
        {
            base.SetupControls();

            // Returning here leaves every button and label null. That is why later code checks
            // PreviewExercisesButton and SelectTracksButton for null.
            if (!UseParentLogic)
            {
                return;
            }

            PreviewExercisesButton = new Button
            {
                ClassId = "PreviewExercises",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomButtonPreviewExercises" },
                Command = new NavigationCommand<PreviewExercisesPage.IntentType, PreviewExercisesPage>(Navigation),
            };

            SelectTracksButton = new Button
            {
                ClassId = "SelectTracks",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomButtonSelectTracks" },
                Command = new Command(async (sender) =>
                {
                    await OnPickMusicTracksClicked();
                }),
            };

            StartButton = new Button
            {
                Text = Localization.WorkoutPage.StartButton,
                ClassId = "Start",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomButtonStart" },
                Command = new Command(StartWorkout),
            };

            PauseButton = new Button
            {
                Text = Localization.WorkoutPage.PauseButton,
                ClassId = "Pause",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomButtonPause" },
                Command = new Command(PauseWorkout),
            };

            ResumeButton = new Button
            {
                Text = Localization.WorkoutPage.ResumeButton,
                ClassId = "Resume",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomButtonResume" },
                Command = new Command(ResumeWorkout),
            };

            StopButton = new Button
            {
                Text = Localization.WorkoutPage.StopButton,
                ClassId = "Stop",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomButtonStop" },
                Command = new Command(StopWorkout),
            };

            PrevExerciseButton = new Button
            {
                ClassId = "PrevExercise",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomButtonPrevExercise" },
                Text = Localization.WorkoutPage.PrevExerciseButton,
                Command = new Command(PrevExercise),
            };

            NextExerciseButton = new Button
            {
                ClassId = "NextExercise",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomButtonNextExercise" },
                Text = Localization.WorkoutPage.NextExerciseButton,
                Command = new Command(NextExercise),
            };

            NextExerciseLabel = new Label
            {
                ClassId = "NextExercise",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomLabelNextExercise" },
            };

            ExerciseSectionLabel = new Label
            {
                ClassId = "ExerciseSection",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomLabelExerciseSection" },
            };

            TimerLabel = new Label
            {
                ClassId = "Timer",
                StyleClass = new[] { "StackLayoutRelativeLayoutBottomLabelTimer" },
            };

            CurrentExerciseLabel = new Label
            {
                ClassId = "CurrentExercise",
                StyleClass = new[] { "StackLayoutRelativeLayoutExerciseInfoLabelCurrentExercise" },
            };
        }

        protected override async Task LoadPageAsync()
        {
            // On the first load Model is still null, so BuildMediaQueue falls back to Intent.Id to
            // find the saved songs.
            MediaQueue = await BuildMediaQueue();

            if (prevMustSubscribeWorkoutPlayer != null)
            {
                // The field is cleared before the callbacks are set up, so a given player is
                // handled only once.
                var workoutPlayer = prevMustSubscribeWorkoutPlayer;
                prevMustSubscribeWorkoutPlayer = null;
                SetupWorkoutMusicCallbacks(workoutPlayer);
            }

            if (Autostart)
            {
                // A one-millisecond delay makes the method yield before the workout starts.
                await Task.Delay(1);
                StartWorkout();
            }

            var modelSerialized = await new WorkoutsController().ShowAsync(Intent.Id);
            Model = modelSerialized.Workout;

            // If the workout cannot be loaded, the preview button keeps no parameter.
            if (Model == null)
            {
                return;
            }

            if (PreviewExercisesButton != null)
            {
                PreviewExercisesButton.CommandParameter = new PreviewExercisesPage.IntentType
                {
                    Workout = Model,
                };
            }
        }

        public void StartWorkout()
        {
            if (Model == null)
            {
                return;
            }

            // The old timer has to be stopped before it is replaced; otherwise it would keep
            // ticking the previous player.
            timer?.Stop();

            workoutPlayer = new WorkoutPlayer(Model);
            // Subclass subscriptions are attached before Start, so they also receive events raised
            // by Start itself.
            SubscribeToWorkoutPlayerEvents(workoutPlayer);
            workoutPlayer.Start();

            timer = new RepeatingTimer(1000, workoutPlayer.Tick);

            StatsController.TrackWorkoutEvent(Api.Models.Stats.Create.Request.TickHash.OperationNameEnum.Play, Model.Id);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (workoutPlayer != null)
            {
                StopWorkout();
            }
        }

        /// <summary>
        /// This and the next two methods dereference workoutPlayer without a check, so a workout
        /// must already have been started.
        /// </summary>
        public void PauseWorkout()
        {
            workoutPlayer.Pause();
            timer?.Stop();
        }

        public void ResumeWorkout()
        {
            workoutPlayer.Resume();
            timer?.Start();
        }

        public void StopWorkout()
        {
            workoutPlayer.Stop();
        }

        /// <summary>
        /// After a jump to another exercise, the timer is restarted only if the workout is running.
        /// If it is paused, Pause is applied to the player again and the timer stays stopped.
        /// Before any start, timer is null and nothing happens.
        /// </summary>
        protected void AfterExerciseChanged()
        {
            if (timer != null)
            {
                timer.Stop();
                if (!workoutPlayer.IsPaused)
                {
                    timer.Start();
                }
                else
                {
                    workoutPlayer.Pause();
                }
            }
        }

        public void PrevExercise()
        {
            workoutPlayer.PrevExercise();
            AfterExerciseChanged();
        }

        public void NextExercise()
        {
            workoutPlayer.NextExercise();
            AfterExerciseChanged();

            // The recorded index is the one after the move, that is, the exercise skipped to.
            StatsController.TrackWorkoutEvent(Api.Models.Stats.Create.Request.TickHash.OperationNameEnum.Skip, Model.Id, workoutPlayer.CurrentExerciseIndex);
        }

        #endregion
        
        #region Songs Picker

        /// <summary>
        /// An empty hook that subclasses override to subscribe to player events. StartWorkout calls
        /// it between constructing the player and starting it.
        /// </summary>
        protected virtual void SubscribeToWorkoutPlayerEvents(WorkoutPlayer workoutPlayer)
        {
        }

        protected virtual ISongsPicker ResolveSongsPicker()
        {
            return Resolver.Resolve<ISongsPicker>();
        }

        /// <summary>
        /// Asks for storage and media permissions, lets the user pick songs starting from the saved
        /// ones, and saves only a non-null result. It then rebuilds the queue so the button and the
        /// player use the new selection. Loading and loaded state are shown on the main thread.
        /// </summary>
        protected async Task OnPickMusicTracksClicked()
        {
            if (Model == null)
            {
                return;
            }

            await Resolver.Resolve<IPermissionsService>()
                .CheckAndRequestPermissionsAsync<Xamarin.Essentials.Permissions.BasePermission>(new Xamarin.Essentials.Permissions.StorageRead(), new Xamarin.Essentials.Permissions.Media());

            var ws = await WorkoutSettings.ForWorkout(Model.Id);

            Device.BeginInvokeOnMainThread(() =>
            {
                OnPageLoading();
            });

            var songIds = await ResolveSongsPicker().PickSongsAsync(Navigation, ws.SongIds);
            if (songIds != null)
            {
                ws.SongIds = songIds;
                await WorkoutSettings.Save(ws);
            }

            MediaQueue = await BuildMediaQueue();

            if (prevMustSubscribeWorkoutPlayer != null)
            {
                var workoutPlayer = prevMustSubscribeWorkoutPlayer;
                prevMustSubscribeWorkoutPlayer = null;
                SetupWorkoutMusicCallbacks(workoutPlayer);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                OnPageLoaded();
            });
        }

        #endregion

        #region Music Player

        protected IMusicQueue MediaQueue { get; set; }

        /// <summary>
        /// Uses Model's Id, or else the intent's Id, and returns null when neither exists.
        /// ResolveMusicQueue runs on the main thread because it may change button text.
        /// </summary>
        protected async Task<IMusicQueue> BuildMediaQueue()
        {
            var workoutId = Model?.Id ?? Intent?.Id;
            if (workoutId == null)
            {
                return null;
            }
            var ws = await WorkoutSettings.ForWorkout(workoutId.Value);

            return await Member.Base.Extensions.TaskExtensions.BeginInvokeOnMainThreadAsync(() =>
            {
                return ResolveMusicQueue(ws);
            });
        }

        protected virtual IMusicQueue ResolveMusicQueue(WorkoutSettings ws)
        {
            if (SelectTracksButton != null)
            {
                // Example: three saved song IDs show "3", and no songs show "♫".
                SelectTracksButton.Text = ws.SongIds.Any() ? ws.SongIds.Count().ToString() : "♫";
            }

            var device = Resolver.Resolve<IDevice>();
            // On a simulator no queue is created and null is returned, so MediaQueue can be null.
            if (!device.IsSimulator())
            {
                var q = Resolver.Resolve<IMusicPlayer>().CreateQueueFromLibraryItems(ws.SongIds);
                // Looping keeps the selected songs repeating for as long as the workout runs.
                q.Loop = true;
                return q;
            }

            return null;
        }

        /// <summary>
        /// The play task is not awaited, and MediaQueue must be non-null here.
        /// </summary>
        protected void OnMediaQueuePlayAsync()
        {
            MediaQueue.PlayAsync();
        }

        #endregion

        #region Sounds Helpers

        /// <summary>
        /// Prefers the already downloaded file for audioCue and otherwise plays the bundled
        /// fallbackSound. If neither is available, nothing plays.
        /// </summary>
        protected void PlayWorkoutSound(string audioCue, string fallbackSound)
        {
            DownloadedFile downloadedFile;
            if (!string.IsNullOrEmpty(audioCue) && Resolver.Resolve<FileDownloader>().Files.TryGetValue(audioCue, out downloadedFile))
            {
                Resolver.Resolve<ISoundPlayer>().PlayFileAsync(downloadedFile.Path, true);
            }
            else if (!string.IsNullOrEmpty(fallbackSound))
            {
                Resolver.Resolve<ISoundPlayer>().PlayResourceAsync(fallbackSound);
            }
        }

        /// <summary>
        /// Plays for any value of 3 or less, including zero and negative numbers. For example, 5
        /// and 4 are silent, while 3, 2 and 1 each play the cue.
        /// </summary>
        protected void LastThreeSecondsSound(long seconds)
        {
            if (seconds <= 3)
            {
                Resolver.Resolve<ISoundPlayer>().PlayResourceAsync("Sounds/WorkoutSeconds.mp3");
            }
        }

        #endregion
    }
}
