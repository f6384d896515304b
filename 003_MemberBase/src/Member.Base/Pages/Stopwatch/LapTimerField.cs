/*
 * Stopwatch display strip with the total time and current lap time on the left and a settings
 * button at the right edge. During the preparation phase, a centered countdown number replaces all
 * of them. UpdateTime is the only method; it switches visibility and style for the session's phase
 * and writes the times as minutes, seconds and hundredths.
 */
using App.Platform.Forms.Controls;
using System.Collections.Generic;
using static Member.Base.Stopwatch.Stopwatch;
using Label = Xamarin.Forms.Label;

namespace Member.Base.Pages.Stopwatch
{
    public class LapTimerField : Xamarin.Forms.StackLayout
    {
        public Label TimeLabel { get; set; } = new Label()
        {
            StyleClass = new List<string>() { "LapTimerFieldTimeLabel" },
            Text = "00:00:00",
            StyleId = "TimeLabel"
        };
        public Label LapTimeLabel { get; set; } = new Label()
        {
            StyleClass = new List<string>() { "LapTimerFieldLapTimeLabel" },
            Text = "00:00:00",
            StyleId = "LapTimeLabel"
        };
        /// <summary>
        /// Hidden until a preparation countdown runs; its text then shows the remaining count.
        /// </summary>
        public Label PrepareLabel { get; set; } = new Label()
        {
            StyleClass = new List<string>() { "LapTimerFieldPrepareLabel" },
            Text = "5",
            StyleId = "PrepareLabel",
            IsVisible = false
        };

        public Xamarin.Forms.Button SettingsButton { get; set; } = new Xamarin.Forms.Button()
        {
            StyleClass = new List<string>() { "LapTimerFieldSettingsButton" },
            StyleId = "SettingsButton"
        };

        protected Xamarin.Forms.RelativeLayout RelativeLayout { get; set; }

        public LapTimerField() : base()
        {
            RelativeLayout = new Xamarin.Forms.RelativeLayout();
            // Fixed offsets place the total time at (20,30), the lap time at (20,10) above it, and
            // the button 50 units in from the right edge at the top; the countdown is centered
            // using its own measured size.
            RelativeLayout.Children.Add(TimeLabel, Xamarin.Forms.Constraint.RelativeToParent((parent) => { return 20; }), Xamarin.Forms.Constraint.RelativeToParent((parent) => { return 30; }));
            RelativeLayout.Children.Add(PrepareLabel, Xamarin.Forms.Constraint.RelativeToParent(parent => (parent.Width - PrepareLabel.Width) / 2), Xamarin.Forms.Constraint.RelativeToParent(parent => (parent.Height - PrepareLabel.Height) / 2));
            RelativeLayout.Children.Add(LapTimeLabel, Xamarin.Forms.Constraint.RelativeToParent((parent) => { return 20; }), Xamarin.Forms.Constraint.RelativeToParent((parent) => { return 10; }));
            RelativeLayout.Children.Add(SettingsButton, Xamarin.Forms.Constraint.RelativeToParent((parent) => { return parent.Width - 50; }), Xamarin.Forms.Constraint.RelativeToParent((parent) => { return 0; }));
            this.HeightRequest = 109;
            this.Children.Add(RelativeLayout);
        }

        public void UpdateTime(object model)
        {
            // A model that is not a StopwatchSession becomes null, and the next line throws.
            var session = model as StopwatchSession;

            int prepareTime = session.PrepareTime;

            // Any positive countdown value hides everything except the countdown number.
            bool isPrepare = prepareTime > 0;
            SettingsButton.IsVisible = !isPrepare;
            LapTimeLabel.IsVisible = !isPrepare;
            TimeLabel.IsVisible = !isPrepare;
            PrepareLabel.IsVisible = isPrepare;
            
            // Style changes only for the preparing and running states; in any other state the
            // field keeps its last style and ClassId.
            if (!session.PrepareStateFinished)
            {
                this.StyleClass = new List<string>() { "LapTimerFieldPrepare" };
                this.ClassId = "Prepare";
            } 
            else if (session.State == Member.Base.Stopwatch.Session.StopwatchSessionState.Running) 
            {
                this.StyleClass = new List<string>() { "LapTimerFieldRunning" };
                this.ClassId = "Running";
            }

            if (isPrepare) 
            {
                PrepareLabel.Text = prepareTime.ToString();
                // During the countdown the time labels keep their previous text.
                return;
            }

            var dur = session.TotalTime;
            // Writes the minutes component, the seconds and the hundredths (ms / 10) with two
            // digits each, so 1 min 5.437 s shows 01:05:43. Whole hours are not shown, since
            // Minutes is only the 0–59 part.
            var str = string.Format(
                "{0:D2}:{1:D2}:{2:D2}",
                dur.ToTimeSpan().Minutes,
                dur.ToTimeSpan().Seconds,
                dur.ToTimeSpan().Milliseconds / 10);
            TimeLabel.Text = str;

            dur = session.LapTime;
            str = string.Format(
                "{0:D2}:{1:D2}:{2:D2}",
                dur.ToTimeSpan().Minutes,
                dur.ToTimeSpan().Seconds,
                dur.ToTimeSpan().Milliseconds / 10);
            LapTimeLabel.Text = str;
        }
    }
}
