using System;
using System.Collections.Generic;
using NodaTime;
using App.Platform;
using App.Platform.Utils;
using Ioc = App.Platform.Ioc;

namespace Member.Base.Stopwatch
{
    public partial class Stopwatch
    {
        /// <summary>
        /// Stopwatch Session
        /// </summary>
        /// 
        public class StopwatchSession : Session
        {
            protected Instant? StartTime;
            protected Instant? LapStartTime;
            protected Instant? PauseClickTime;

            /// <summary>
            /// Gets or sets lap pause duration between previous and current lap start time
            /// </summary>
            protected Duration LapPauseTotalTime { get; set; }

            /// <summary>
            /// Gets or sets pause duration between clicks
            /// </summary>
            protected Duration PauseTotalTime { get; set; }

            /// <summary>
            /// Gets or sets "now" value
            /// </summary>
            protected Instant DateNow { get; set; }

            public bool IsReseted
            {
                get { return !StartTime.HasValue; }
            }

            /// <summary>
            /// Gets time with pauses
            /// </summary>
            public Duration TotalTime
            {
                get
                {
                    if (!StartTime.HasValue)
                        return Duration.Zero;

                    // Elapsed time up to the last tick, minus pauses. Started at 0 s, stopped at
                    // 10 s, restarted at 15 s, last tick at 20 s: 20 - 5 = 15 s.
                    return (DateNow - StartTime.Value) - PauseTotalTime;
                }

                // Ignored; the value is always computed.
                protected set { }
            }

            /// <summary>
            /// Gets time with pauses for current lap
            /// </summary>
            public Duration LapTime
            {
                get
                {
                    // LapStartTime is set and cleared together with StartTime, so checking
                    // StartTime covers it.
                    if (!StartTime.HasValue)
                        return Duration.Zero;

                    return (DateNow - LapStartTime.Value) - LapPauseTotalTime;
                }

                protected set { }
            }

            protected Clock Clock
            {
                get
                {
                    // Resolved on every access rather than cached.
                    return Ioc.Resolver.Resolve<Clock>();
                }
            }

            /// <summary>
            /// Gets laps collection
            /// </summary>
            public List<Lap> Laps { get; protected set; }

            /// <summary>
            /// Gets stopwatch
            /// </summary>
            public Stopwatch Stopwatch { get; protected set; }

            /// <summary>
            /// Occurs when Session Changed
            /// </summary>
            public Action<StopwatchSession, bool> ChangedWithSplit;
            public StopwatchSession(Stopwatch stopwatch)
            {
                State = StopwatchSessionState.Stopped;

                Stopwatch = stopwatch;
                Laps = new List<Lap>();
            }

            protected const int TICK_DELAY = 50;

            protected override void OnSecondTick()
            {
                // Refreshes the instant that TotalTime and LapTime read, so they are only as fresh
                // as the last tick.
                DateNow = Clock.Now;
                FireChangedEventWithSplit();
            }

            public void Split()
            {
                // Uses the last tick rather than Clock.Now, so the lap matches the time last
                // shown. Call only after Start, or LapStartTime.Value throws.
                var now = DateNow;

                var lap = new Lap
                {
                    Time = now - LapStartTime.Value - LapPauseTotalTime,
                    Number = Laps.Count + 1,
                };

                Laps.Add(lap);

                LapStartTime = now;
                // Pauses before the split must not count against the next lap.
                LapPauseTotalTime = Duration.Zero;

                // True tells listeners the lap list changed.
                FireChangedEventWithSplit(true);
            }

            public void Reset()
            {
                // The timer and State stay as they are; only the measured times are cleared.
                Laps.Clear();

                StartTime = null;
                LapStartTime = null;
                PauseClickTime = null;

                LapPauseTotalTime = Duration.Zero;
                PauseTotalTime = Duration.Zero;

                DateNow = Clock.Now;

                FireChangedEventWithSplit(true);
            }

            public void Prepare()
            {
                if (PrepareStateFinished)
                {
                    // A new countdown starts at 5; an interrupted one resumes from its remaining
                    // count.
                    prepareTime = 5;
                }

                OnSecondTick();

                waitHandle = new RepeatingTimer(PREPARE_TICK_DELAY, () =>
                {
                    // Never goes below 0.
                    prepareTime = prepareTime - (PrepareStateFinished ? 0 : 1);

                    OnSecondTick();

                    if (PrepareStateFinished)
                    {
                        // The null check lets a late tick after the stop finish the countdown only
                        // once.
                        if (waitHandle != null)
                        {
                            waitHandle.Stop();
                            waitHandle = null;

                            OnPrepareDone?.Invoke();

                            // Hands over to the running timer once the countdown ends.
                            Start();
                        }
                    }
                });

                State = StopwatchSessionState.Running;

                FireStateChangedEvent();
                FireChangedEventWithSplit();
            }

            /// <summary>
            /// Start session
            /// </summary>
            public override void Start()
            {
                var now = Clock.Now;

                if (PauseClickTime != null)
                {
                    // Stop recorded PauseClickTime; the gap until now counts as a pause in both
                    // total and lap time.
                    var pauseDuration = now - PauseClickTime.Value;

                    PauseTotalTime += pauseDuration;
                    LapPauseTotalTime += pauseDuration;
                }
                if (StartTime == null)
                {
                    // First start only: all three share one instant, so both times begin at zero.
                    DateNow = now;
                    StartTime = now;
                    LapStartTime = now;
                }

                if (waitHandle != null)
                {
                    Stop();
                }

                waitHandle = new RepeatingTimer(TICK_DELAY, () =>
                {
                    // Once running, any interrupted countdown counts as finished.
                    prepareTime = 0;
                    OnSecondTick();
                });

                State = StopwatchSessionState.Running;

                FireStateChangedEvent();
                FireChangedEventWithSplit();
            }

            /// <summary>
            /// Stop session
            /// </summary>
            public override void Stop()
            {
                if (waitHandle != null)
                {
                    waitHandle.Stop();
                    waitHandle = null;
                }
                // A stop during the countdown is not a pause, since timing has not begun.
                if (PrepareStateFinished)
                {
                    PauseClickTime = Clock.Now;
                }
                State = StopwatchSessionState.Stopped;

                FireStateChangedEvent();
                FireChangedEventWithSplit();
            }

            /// <summary>
            /// Resume stray's session after pause
            /// </summary>
            public override void Resume()
            {
                // No need this action, because need to start new session, without pause
            }

            /// <summary>
            /// Put the stray session to pause
            /// </summary>
            public override void Pause()
            {
                // No need this action, because need to make session to stop with new click, then resume the new session - this will be pause
            }

            protected void FireChangedEventWithSplit(bool withSplit = false)
            {
                if (ChangedWithSplit != null) ChangedWithSplit.Invoke(this, withSplit);
            }

            /// <summary>
            /// Represent session lap
            /// </summary>
            public class Lap
            {
                /// <summary>
                /// Gets or sets TotalTime with pauses for lap not includes laps times
                /// </summary>
                public Duration Time { get; set; }

                public int Number { get; set; }
            }
        }
    }
}
