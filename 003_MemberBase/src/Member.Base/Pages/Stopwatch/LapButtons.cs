/*
 * A stopwatch control bar that shows either one full-width button or two half-width buttons with a
 * thin separator between them, inside one AbsoluteLayout. The constructor creates all five buttons
 * and the separator and adds them as children, then shows only the huge start button. Callers
 * assign the four Action properties and call SetState when the session changes. Each click handler
 * plays a click sound and calls its action, but only when an action has been assigned. Setup
 * decides which buttons are visible and where they sit, so its last call wins over the bounds set
 * in the constructor.
 */
using System;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using static Member.Base.Stopwatch.Session;
using Xamarin.Forms;

namespace Member.Base.Pages.Stopwatch
{
    public class LapButtons : AbsoluteLayout
    {
        public Button HugeStartButton { get; set; }

        public Button StartButton { get; set; }

        public Button ResetButton { get; set; }

        public Button StopButton { get; set; }

        public Button SplitButton { get; set; }

        /// <summary>
        /// Callbacks for the click handlers. While one of these is null, its button does nothing
        /// when clicked and plays no sound.
        /// </summary>
        public Action StartAction { get; set; }

        public Action StopAction { get; set; }

        public Action ResetAction { get; set; }

        public Action SplitAction { get; set; }

        public ContentView Separator { get; set; }

        public LapButtons()
        {
            StyleClass = new[] { "ProgressiveBottomLayout" };
            ClassId = "ProgressiveBottomLayout";
            
            var localization = Resolver.Resolve<Localization>();

            HugeStartButton = new Button
            {
                Text = localization.WorkoutPage.StartButton,
                StyleClass = new[] { "LapsHugeStartButton", "ProgressiveBottomLayoutButton" },
                StyleId = "HugeStartButton",
                Command = new Command(OnStartClick)
            };

            // With all flags proportional, bounds (0, 0, 1, 1) make the button fill the whole bar.
            AbsoluteLayout.SetLayoutFlags(HugeStartButton, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(HugeStartButton, new Rectangle(0, 0, 1, 1));

            StartButton = new Button
            {
                StyleClass = new[] { "LapButtonsButton", "ProgressiveBottomLayoutButton" },
                Text = localization.WorkoutPage.StartButton,
                Command = new Command(OnStartClick)
            };

            AbsoluteLayout.SetLayoutFlags(StartButton, AbsoluteLayoutFlags.All);
            // Proportional bounds (0, 0, 0.5, 1) place the button on the left half of the bar, at
            // full height.
            AbsoluteLayout.SetLayoutBounds(StartButton, new Rectangle(0, 0, 0.5, 1));

            ResetButton = new Button
            {
                StyleClass = new[] { "LapButtonsButton", "ProgressiveBottomLayoutButton" },
                Text = localization.WorkoutPage.ResetButton,
                Command = new Command(OnResetClick)
            };

            AbsoluteLayout.SetLayoutFlags(ResetButton, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(ResetButton, new Rectangle(0, 0, 0.5, 1));

            StopButton = new Button
            {
                StyleClass = new[] { "LapButtonsButton", "ProgressiveBottomLayoutButton" },
                Text = localization.WorkoutPage.StopButton,
                Command = new Command(OnStopClick)
            };

            AbsoluteLayout.SetLayoutFlags(StopButton, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(StopButton, new Rectangle(0, 0, 0.5, 1));

            SplitButton = new Button
            {
                StyleClass = new[] { "LapButtonsButton", "ProgressiveBottomLayoutButton" },
                Text = localization.WorkoutPage.SplitButton,
                Command = new Command(OnSplitClick)
            };

            AbsoluteLayout.SetLayoutFlags(SplitButton, AbsoluteLayoutFlags.All);
            // In proportional mode, X = 1 with width 0.5 aligns the button to the right edge, so
            // it fills the right half.
            AbsoluteLayout.SetLayoutBounds(SplitButton, new Rectangle(1, 0, 0.5, 1));

            Separator = new ContentView { StyleClass = new[] { "Separator" } };

            // Height and position are proportional but width is not, so the separator is 2 units
            // wide at every bar width, full height, and centred by X = 0.5.
            AbsoluteLayout.SetLayoutFlags(Separator,
                AbsoluteLayoutFlags.HeightProportional | AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);

            AbsoluteLayout.SetLayoutBounds(Separator, new Rectangle(0.5, 0, 2, 1));

            Children.Add(HugeStartButton);
            Children.Add(StartButton);
            Children.Add(ResetButton);
            Children.Add(StopButton);
            Children.Add(SplitButton);
            Children.Add(Separator);

            // Starts with only the huge start button visible, full width, and the separator
            // hidden.
            SetupInitial();
        }

        /// <summary>
        /// splitEnabled is applied in every state, even while the split button is hidden. Any state
        /// other than the three handled below changes nothing else.
        /// </summary>
        public void SetState(StopwatchSessionState state, bool splitEnabled)
        {
            SplitButton.IsEnabled = splitEnabled;

            switch (state)
            {
                case StopwatchSessionState.Stopped:
                case StopwatchSessionState.Paused:

                    // Stopped and Paused share one layout: Start on the left, Reset on the right,
                    // and every other button hidden.
                    Setup(StartButton, ResetButton, HugeStartButton, SplitButton, StopButton);

                    break;
                case StopwatchSessionState.Running:

                    HugeStartButton.IsVisible = false;
                    StartButton.IsVisible = false;
                    ResetButton.IsVisible = false;
                    
                    SplitButton.IsVisible = true;
                    StopButton.IsVisible = true;

                    // Stop goes on the left and Split on the right. Setup repeats these visibility
                    // changes inside one batch and sets the bounds.
                    Setup(StopButton, SplitButton, HugeStartButton, StartButton, ResetButton);

                    break;
            }
        }

        public void SetupInitial()
        {
            Setup(HugeStartButton, null, StartButton, ResetButton, StopButton, SplitButton);
        }

        /// <summary>
        /// The sound call is not awaited, so the action runs right after the sound is started.
        /// </summary>
        protected void OnStartClick()
        {
            if (StartAction != null)
            {
                Resolver.Resolve<ISoundPlayer>()
                .PlayResourceAsync("Sounds/ButtonClick.wav");
                
                StartAction();
            }
        }

        protected void OnSplitClick()
        {
            if (SplitAction != null)
            {
                Resolver.Resolve<ISoundPlayer>()
                    .PlayResourceAsync("Sounds/ButtonClick.wav");
                
                SplitAction();
            }
        }

        protected void OnStopClick()
        {
            if (StopAction != null)
            {
                Resolver.Resolve<ISoundPlayer>()
                    .PlayResourceAsync("Sounds/ButtonClick.wav");
                
                StopAction();
            }
        }

        protected void OnResetClick()
        {
            if (ResetAction != null)
            {
                Resolver.Resolve<ISoundPlayer>()
                    .PlayResourceAsync("Sounds/ButtonClick.wav");
                
                ResetAction();
            }
        }

        /// <summary>
        /// Hides every button in invisible, then shows first. When second is given, first takes the
        /// left half, second takes the right half, and the separator shows. When second is null,
        /// first fills the bar and the separator hides. first must not be null.
        /// </summary>
        private void Setup(Button first, Button second, params Button[] invisible)
        {
            try
            {
                // Batching holds layout work until the commit, so the visibility and bound changes
                // apply together.
                BatchBegin();
                
                foreach (var item in invisible)
                {
                    item.IsVisible = false;
                }

                first.IsVisible = true;

                if (second != null)
                {
                    second.IsVisible = true;

                    AbsoluteLayout.SetLayoutFlags(first, AbsoluteLayoutFlags.All);
                    AbsoluteLayout.SetLayoutBounds(first, new Rectangle(0, 0, 0.5, 1));
                    
                    AbsoluteLayout.SetLayoutFlags(second, AbsoluteLayoutFlags.All);
                    AbsoluteLayout.SetLayoutBounds(second, new Rectangle(1, 0, 0.5, 1));

                    Separator.IsVisible = true;
                }
                else
                {
                    Separator.IsVisible = false;
                    
                    AbsoluteLayout.SetLayoutFlags(first, AbsoluteLayoutFlags.All);
                    AbsoluteLayout.SetLayoutBounds(first, new Rectangle(0, 0, 1, 1));
                }
            }
            finally
            {
                // Runs inside finally, so the batch is committed even if a step above throws.
                BatchCommit();
            }
        }
    }
}
