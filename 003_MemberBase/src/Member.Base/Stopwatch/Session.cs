/*
 * Base for stopwatch sessions: a state machine over Stopped, Paused and Running that drives a
 * repeating one-second timer calling the subclass's OnSecondTick. Start, Stop, Pause and Resume
 * each set State, then raise StateChanged followed by Changed. The waitHandle field is shared with
 * subclasses, which may replace it with their own timer, and a non-null handle means a timer is
 * active. prepareTime is a countdown that subclasses own, and PrepareStateFinished reports it has
 * reached zero.
 */
using System;
using NodaTime;
using App.Platform.Utils;

namespace Member.Base.Stopwatch
{
    /// <summary>
    /// Base class for Stopwatch Session
    /// </summary>
    public abstract class Session
    {
        /// <summary>
        /// Gets or sets session state
        /// </summary>
        public virtual StopwatchSessionState State { get; protected set; }

        /// <summary>
        /// Occurs when Session State Changed
        /// </summary>
        public Action<Session> StateChanged;

        /// <summary>
        /// Occurs when Session Changed
        /// </summary>
        public Action<Session> Changed;

        /// <summary>
        /// Occurs when Done Action
        /// </summary>
        public Action OnDoneAction;

        /// <summary>
        /// Occurs when Prepare actions Done
        /// </summary>
        public Action OnPrepareDone;

        protected RepeatingTimer waitHandle;
        protected int prepareTime;
        protected const int PREPARE_TICK_DELAY = 1000;

        public int PrepareTime
        {
            get { return prepareTime; }
        }

        public bool PrepareStateFinished
        {
            // Zero or below counts as finished, so a new session, whose prepareTime defaults to 0,
            // starts out finished.
            get { return prepareTime <= 0; }
        }

        protected abstract void OnSecondTick();

        public virtual void Start()
        {
            // Stopping the old timer first keeps two timers from ticking at once, and Stop raises
            // its own Stopped events before the Running events below.
            if (waitHandle != null)
            {
                Stop();
            }

            waitHandle = new RepeatingTimer(PREPARE_TICK_DELAY, OnSecondTick);

            State = StopwatchSessionState.Running;

            FireStateChangedEvent();
            FireChangedEvent();
        }

        public virtual void Stop()
        {
            if (waitHandle != null)
            {
                waitHandle.Stop();
                waitHandle = null;
            }

            State = StopwatchSessionState.Stopped;

            FireStateChangedEvent();
            FireChangedEvent();
        }

        public virtual void Pause()
        {
            if (waitHandle != null)
            {
                waitHandle.Stop();
                waitHandle = null;
            }


            State = StopwatchSessionState.Paused;

            FireStateChangedEvent();
            FireChangedEvent();
        }

        public virtual void Resume()
        {
            // A live timer means the session is already running, so Resume does nothing and raises
            // no events.
            if (waitHandle != null) return;

            waitHandle = new RepeatingTimer(PREPARE_TICK_DELAY, OnSecondTick);

            State = StopwatchSessionState.Running;

            FireStateChangedEvent();
            FireChangedEvent();
        }

        // Fire Events
        protected void FireStateChangedEvent()
        {
            StateChanged?.Invoke(this);
        }

        protected void FireChangedEvent()
        {
            Changed?.Invoke(this);
        }

        public enum StopwatchSessionState
        {
            Stopped,
            Paused,
            Running
        }
    }
}
