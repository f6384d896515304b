/*
 * Steps through a workout's exercises one ExercisePlayer at a time. Start, Pause, Resume and Stop
 * set flags and raise events. Each external Tick decrements the overall remaining time and
 * forwards the tick to the current exercise. StartExercise wires the exercise's phase callbacks to
 * this class's events. When an exercise finishes it logs a stats event and advances, and after the
 * last one it marks the workout stopped and raises OnDone.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Member.Base.Api.Controllers.Stats;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.Excercise;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Api.Models.Stats.Create;
using Xamarin.Forms;

namespace Member.Base
{
	public class WorkoutPlayer
	{
		public enum SplitPolicy
		{
			Session,
			Cycles,
		}

		/// <summary>
		/// Turns on the debug trace lines written from the phase callbacks.
		/// </summary>
		private static bool DebugLog = false;

		public Api.Models.Serialize.Workout.Show Workout { get; set; }

		public ExercisePlayer ExercisePlayer { get; private set; }
		
		/// <summary>
		/// Every event starts with an empty handler, so it can be raised without a null check.
		/// </summary>
		public event EmptyEventHandler OnStart = () => { };

		public event EmptyEventHandler OnPause = () => { };

		public event EmptyEventHandler OnResume = () => { };

		public event EmptyEventHandler OnStop = () => { };

		public event ExerciseStartHandler OnExerciseStart = (index) => { };

		public event StateChangeEventHandler OnPrepare = (session, cycles) => { };

		public event StateTickEventHandler OnPrepareTick = (seconds) => { };

		public event StateChangeEventHandler OnWork = (session, cycles) => { };

		public event StateTickEventHandler OnWorkTick = (seconds) => { };

		public event StateChangeEventHandler OnRest = (session, cycles) => { };

		public event StateTickEventHandler OnRestTick = (seconds) => { };

		public event EmptyEventHandler OnDone = () => { };

		public delegate void EmptyEventHandler();
		public delegate void ExerciseStartHandler(int index);
		public delegate void StateChangeEventHandler(long session, long cycles);
		public delegate void StateTickEventHandler(long seconds);

		public WorkoutPlayer(Api.Models.Serialize.Workout.Show workout)
		{
			Workout = workout;
		}

		public bool IsPaused { get; private set; } = false;

		public bool IsStopped { get; private set; } = false;

		public int CurrentExerciseIndex { get; private set; } = 0;

		/// <summary>
		/// Throws when CurrentExerciseIndex is outside the workout's exercise list.
		/// </summary>
		public Api.Models.Serialize.Excercise.Show CurrentExercise => Workout.Excercises[CurrentExerciseIndex];

		/// <summary>
		/// Sum of durations from the current exercise to the end, reduced by one on each counted
		/// Tick.
		/// </summary>
		public long TimeRemaining { get; private set; }

		/// <summary>
		/// Start raises OnExerciseStart from StartExercise before OnStart.
		/// </summary>
		public void Start()
		{
			CurrentExerciseIndex = 0;
			IsPaused = false;
			IsStopped = false;
			StartExercise(CurrentExerciseIndex);
			OnStart();
		}

		public void Pause()
		{
			IsPaused = true;
			OnPause();
		}

		public void Resume()
		{
			IsPaused = false;
			OnResume();
		}

		public void Stop()
		{
			IsStopped = true;
			OnStop();
		}

		public void PrevExercise()
		{
			CurrentExerciseIndex = Math.Max(CurrentExerciseIndex - 1, 0);
			StartExercise(CurrentExerciseIndex);
		}

		public void NextExercise()
		{
			// There is no upper bound here, so calling this on the last exercise indexes past the
			// list in StartExercise.
			CurrentExerciseIndex++;
			StartExercise(CurrentExerciseIndex);
		}

		/// <summary>
		/// Ticks are ignored while stopped or paused, or after the final exercise has cleared the
		/// player.
		/// </summary>
		public void Tick()
		{
			if (IsStopped || IsPaused)
				return;
			if (ExercisePlayer == null)
				return;
			TimeRemaining--;
			ExercisePlayer.Tick();
		}

		protected void StartExercise(int exerciseIndex)
		{
			// The previous exercise is stopped before being replaced, so its callbacks no longer
			// drive the workout.
			if (ExercisePlayer != null)
				ExercisePlayer.Stop();

			// For exercise durations 30, 45 and 60 starting at index 1, TimeRemaining becomes 45 +
			// 60 = 105.
			TimeRemaining = 0;
			for (int i = exerciseIndex; i < Workout.Excercises.Count; i++)
				TimeRemaining += Workout.Excercises[i].Duration;

			ExercisePlayer = new ExercisePlayer(Workout.Excercises[exerciseIndex]);
			ExercisePlayer.OnPrepare = (session, cycles) =>
			{
				if (DebugLog)
					Debug.WriteLine($"[HIIT] Prepare {session}:{cycles}");
				OnPrepare(session, cycles);
			};
			ExercisePlayer.OnPrepareTick = (seconds) =>
			{
				if (DebugLog)
					Debug.WriteLine($"[HIIT] PrepareT {seconds}");
				OnPrepareTick(seconds);
			};
			ExercisePlayer.OnWork = (session, cycles) =>
			{
				if (DebugLog)
					Debug.WriteLine($"[HIIT] Work {session}:{cycles}");
				OnWork(session, cycles);
			};
			ExercisePlayer.OnWorkTick = (seconds) =>
			{
				if (DebugLog)
					Debug.WriteLine($"[HIIT] WorkT {seconds}");
				OnWorkTick(seconds);
			};
			ExercisePlayer.OnRest = (session, cycles) =>
			{
				if (DebugLog)
					Debug.WriteLine($"[HIIT] Rest {session}:{cycles}");
				OnRest(session, cycles);
			};
			ExercisePlayer.OnRestTick = (seconds) =>
			{
				if (DebugLog)
					Debug.WriteLine($"[HIIT] RestT {seconds}");
				OnRestTick(seconds);
			};
			// If a next exercise exists, its end is tracked and the player advances. Otherwise the
			// workout is marked stopped, OnDone is raised, the player is cleared and the workout
			// end is tracked.
			ExercisePlayer.OnDone = () =>
			{
				if (CurrentExerciseIndex + 1 < Workout.Excercises.Count)
				{
					StatsController.TrackWorkoutEvent(
						Request.TickHash.OperationNameEnum.ExerciseEnd,
						Workout.Id,
						CurrentExerciseIndex
					);
					
					if (DebugLog)
						Debug.WriteLine("[HIIT] Using NextExercise");
					NextExercise();
				}
				else
				{
					if (DebugLog)
						Debug.WriteLine("[HIIT] Using OnDone");
					IsStopped = true;
					OnDone();
					ExercisePlayer = null;
					
					StatsController.TrackWorkoutEvent(
						Request.TickHash.OperationNameEnum.WorkoutEnd,
						Workout.Id
					);
				}
			};

			// OnExerciseStart is raised before ConfigureSession, so handlers see the new index
			// before any phase callback.
			OnExerciseStart(exerciseIndex);
			ExercisePlayer.ConfigureSession();
		}
	}
}
