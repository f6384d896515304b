using App.Platform.Ioc;
using App.Platform.Media.Audio;

namespace Member.Base.Pages.Workouts
{
    public partial class WorkoutPage
    {
        #region Workout Player Callbacks

        /// <summary>
        /// Starts the picked songs with the workout. When the songs are not ready yet, the player is kept
        /// and subscribed as soon as the queue has been built.
        /// </summary>
        protected virtual void SetupWorkoutMusicCallbacks(WorkoutPlayer workoutPlayer)
        {
            if (MediaQueue == null)
            {
                prevMustSubscribeWorkoutPlayer = workoutPlayer;
                return;
            }

            if (prevSubscribedWorkoutPlayer == workoutPlayer)
            {
                return;
            }

            if (prevSubscribedWorkoutPlayer != null)
            {
                prevSubscribedWorkoutPlayer.OnStart -= OnMediaQueuePlayAsync;
            }

            prevSubscribedWorkoutPlayer = workoutPlayer;
            workoutPlayer.OnStart += OnMediaQueuePlayAsync;

            if (workoutPlayer.ExercisePlayer != null && !workoutPlayer.IsStopped)
            {
                OnMediaQueuePlayAsync();
            }
        }

        /// <summary>
        /// Counts down the last three seconds of each phase and marks the start of each work phase.
        /// </summary>
        protected virtual void SetupWorkoutSounds(WorkoutPlayer workoutPlayer)
        {
            workoutPlayer.OnPrepareTick += LastThreeSecondsSound;
            workoutPlayer.OnWorkTick += LastThreeSecondsSound;
            workoutPlayer.OnRestTick += LastThreeSecondsSound;
            workoutPlayer.OnWork += (session, cycles) => Resolver.Resolve<ISoundPlayer>().PlayResourceAsync("Sounds/Start.mp3");
        }

        #endregion
    }
}
