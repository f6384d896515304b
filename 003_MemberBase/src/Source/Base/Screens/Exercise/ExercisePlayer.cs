/*
 * Runs a timed exercise as a tick-driven state machine through prepare, work and rest phases until
 * the sessions and cycles run out. ConfigureSession builds the transitions and entry actions and
 * then takes the first step, so it must run before Tick and after the On callbacks are set. Each
 * Tick picks the next state from the shared counters, reports timer through the current phase's
 * ticker, and counts it down. Entry actions reset timer and swap ticker.
 */
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.Excercise;
using System;

namespace Member.Base
{
    public class ExercisePlayer
    {
        public Show Exercise { get; private set; }
        SimpleStateMachine stateMachine;

        public ExercisePlayer(Show exercise)
        {
            Exercise = exercise;
        }
        
        /// <summary>
        /// Compared against Exercise.Sessions and Exercise.Cycles to decide when work or rest ends
        /// the session or the whole exercise.
        /// </summary>
        long session;
        long cycle;
        long timer;

        /// <summary>
        /// Swapped by each entry action to that phase's tick callback.
        /// </summary>
        protected Action<long> ticker;

        public void Tick()
        {
            var s = stateMachine.State;
            stateMachine.NextState();
            var s2 = stateMachine.State;

            // Reporting comes before the decrement: with Work 3, ticks show 3, 2, 1, and the tick
            // after 1 finds timer 0 and leaves the phase.
            ticker(timer);
            --timer;
        }

        public void Stop()
        {
        }

        public Action<long, long> OnPrepare { get; set; }

        public Action<long> OnPrepareTick { get; set; }

        public Action<long, long> OnWork { get; set; }

        public Action<long> OnWorkTick { get; set; }

        public Action<long, long> OnRest { get; set; }

        public Action<long> OnRestTick { get; set; }

        public Action OnDone { get; set; }

        public string CurrentState { get { return stateMachine.State; } }

        public void ConfigureSession()
        {
            stateMachine = new SimpleStateMachine("none");
            session = 0;
            cycle = 0;
            timer = 0;

            stateMachine.AddTransition("none", () =>
            {
                if (Exercise.Prepare > 0)
                    return "prepare";

                // With no prepare phase, the session is counted here instead of in the prepare
                // entry action.
                ++session;
                cycle = 0;
                return "work";
            });

            stateMachine.AddTransition("prepare", () => 
                timer > 0 
                    ? "prepare" 
                    : "work"
            );

            // With no rest, finished work ends the exercise, starts a new session, or repeats work
            // through RepeatWork.
            stateMachine.AddTransition("work", () => 
                timer > 0 
                    ? "work" 
                    : Exercise.Rest > 0
                        ? "rest"
                        : cycle >= Exercise.Cycles
                            ? session >= Exercise.Sessions ? "done" : "prepare"
                            : RepeatWork()
                );

            stateMachine.AddTransition("rest", () => 
                timer > 0 
                    ? "rest" 
                    : cycle >= Exercise.Cycles 
                        ? session >= Exercise.Sessions ? "done" : "prepare"
                        : "work" 
            );

            stateMachine.OnEnter("prepare", () => 
            {
                ++session;
                cycle = 0;
                timer = Exercise.Prepare;
                ticker = OnPrepareTick;
                OnPrepare(session, cycle);
            });

            stateMachine.OnEnter("work", EnterWork);

            stateMachine.OnEnter("rest", () =>
            {
                timer = Exercise.Rest;
                ticker = OnRestTick;
                OnRest(session, cycle);
            });

            stateMachine.OnEnter("done", () =>
            {
                // A no-op ticker keeps later Ticks from reporting anything.
                ticker = seconds => { };
                Stop();
                OnDone();
            });

            Tick();
        }

        void EnterWork()
        {
            ++cycle;
            timer = Exercise.Work;
            ticker = OnWorkTick;
            OnWork(session, cycle);
        }

        // With no rest, work follows work: the state stays "work", so the next cycle is entered here.
        string RepeatWork()
        {
            EnterWork();
            return "work";
        }
    }
}
