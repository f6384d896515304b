/*
 * Stopwatch screen in which a timer strip, a lap list and start/stop/split/reset buttons drive a
 * StopwatchSession. SetupLayout creates the stopwatch and session and hooks three callbacks: a
 * change refreshes the display and lap list, a state change updates the buttons, and the end of
 * preparation plays a start sound. UI work in the callbacks is marshalled to the main thread. The
 * countdown setting is reloaded from stored settings each time the page appears, and every button
 * press is also reported to analytics.
 */
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using App.Platform.Providers;
using Member.Base.Cells;
using Member.Base.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Member.Base.Stopwatch.Stopwatch;
using Label = Xamarin.Forms.Label;
using ListView = Xamarin.Forms.ListView;

namespace Member.Base.Pages.Stopwatch
{
    [Provides(typeof(StopwatchPage))]
    public class StopwatchPage : AsyncContentPage
    {
        public LapTimerField LapTimerField { get; set; }
        public LapButtons LapButtons { get; set; }
        public Label DescriptionLabel { get; set; }
        public ListView LapList { get; set; }

        protected Member.Base.Stopwatch.Stopwatch Stopwatch { get; set; }
        protected StopwatchSession Session { get; set; }
        protected override void SetupUI()
        {
            base.SetupUI();

            this.Title = Localization.StopwatchPage.Title;
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            LapTimerField = new LapTimerField();
            DescriptionLabel = new Label
            {
                StyleClass = new List<string>() { "DescriptionLabel" },
                Text = Localization.StopwatchPage.Description,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                StyleId = "DescriptionLabel"
            };
            LapButtons = new LapButtons()
            {
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            LapButtons.StartAction = () => 
            {
                TrackStopwatchEvent("Start");
                this.DescriptionLabel.IsVisible = false;
                this.LapList.IsVisible = true;
                this.LapButtons.HugeStartButton.IsVisible = false;
                // A reset session with the countdown setting on begins with the preparation phase;
                // otherwise Start is called directly, for example after a stop without a reset.
                if (Stopwatch.PreparationCountdownOn == true
                    && Session.IsReseted == true) 
                {
                    Session.Prepare();
                }
                else 
                {
                    Session.Start();
                }
            };
            LapButtons.ResetAction = () => 
            {
                TrackStopwatchEvent("Reset");
                this.DescriptionLabel.IsVisible = true;
                this.LapList.IsVisible = false;
                // Reset returns the page to its initial look: description shown, lap list hidden,
                // buttons back to their initial set.
                this.LapButtons.SetupInitial();
                Session.Reset();
            };
            LapButtons.StopAction = () => 
            {
                TrackStopwatchEvent("Stop");
                Session.Stop();
            };
            LapButtons.SplitAction = () => 
            {
                TrackStopwatchEvent("Split");
                Session.Split();
            };
            LapList = new App.Platform.Forms.Controls.ListView()
            {
                IsVisible = false,
                SeparatorVisibility = SeparatorVisibility.None,
            };
            LapList.ItemTemplate = new DataTemplate(typeof(LapCell));
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            var mainLayout = new Xamarin.Forms.StackLayout();
            mainLayout.Children.Add(LapTimerField);
            mainLayout.Children.Add(DescriptionLabel);
            mainLayout.Children.Add(LapList);
            mainLayout.Children.Add(LapButtons);
            Content = mainLayout;
            // Session exists only once layout has run, and the button actions above dereference
            // it, so they depend on SetupLayout having run before they fire.
            this.Stopwatch = new Member.Base.Stopwatch.Stopwatch();
            this.Session = new StopwatchSession(this.Stopwatch);
            this.Session.ChangedWithSplit = this.SessionChanged;
            this.Session.StateChanged = this.SessionStatusChanged;
            this.Session.OnPrepareDone = this.SessionPrepareDone;
            // The settings button opens StopwatchSettingsPage, where the countdown switch is
            // changed.
            LapTimerField.SettingsButton.Command = new PushNavigationCommand<StopwatchSettingsPage>(this.Navigation, null);
        }

        protected void SessionChanged(Member.Base.Stopwatch.Session session, bool withSplit) 
        {
            // Tags the page for styling by phase; other states keep the previous tag.
            if (!session.PrepareStateFinished)
            {
                this.ClassId = "Prepare";
            }
            else if (session.State == Member.Base.Stopwatch.Session.StopwatchSessionState.Running)
            {
                this.ClassId = "Running";
            }
            Device.BeginInvokeOnMainThread(() => 
            {
                // The product (4 − PrepareTime) × PrepareTime is positive only for PrepareTime 1,
                // 2 or 3 (giving 3, 4, 3). A value of 0 or 4 gives 0, and larger values go
                // negative. So the tick sound plays for the last three countdown counts while the
                // state is Running.
                if (session.State == Member.Base.Stopwatch.Session.StopwatchSessionState.Running && (4 - Session.PrepareTime) * Session.PrepareTime > 0) 
                {
                    var player = Resolver.Resolve<ISoundPlayer>();
                    player.PlayResourceAsync("Sounds/Seconds.mp3");
                }
                this.LapTimerField.UpdateTime(this.Session);
                if (withSplit)
                {
                    // Laps is copied into an array so the list gets a snapshot; here the list is
                    // reloaded only when the change came with a split.
                    LapList.ItemsSource = Session.Laps.ToArray();
                    if (Session.Laps.Count > 0)
                    {
                        // Scrolls, with animation, to the newest lap, which is the last one in
                        // Laps.
                        LapList.ScrollTo(Session.Laps.Last(), Xamarin.Forms.ScrollToPosition.End, true);
                    }
                }
            });
        }
        protected void SessionStatusChanged(Member.Base.Stopwatch.Session session) 
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var stopwatchSession = session as StopwatchSession;
                // Buttons follow the session's state and whether preparation has finished, and the
                // lap list is reloaded too.
                this.LapButtons.SetState(stopwatchSession.State, stopwatchSession.PrepareStateFinished);
                LapList.ItemsSource = stopwatchSession.Laps.ToArray();
            });
        }
        protected void SessionPrepareDone() 
        {
            var player = Resolver.Resolve<ISoundPlayer>();
            player.PlayResourceAsync("Sounds/Start.mp3");
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloaded on every appearance, so a change made on the settings page takes effect on
            // return. The continuation runs when the load finishes, not necessarily on the main
            // thread, and task.Result rethrows if the load failed.
            Member.Base.Models.Settings.Stopwatch.Instance().ContinueWith((task) => 
            {
                this.Stopwatch.PreparationCountdownOn = task.Result.Countdown;
            });
        }

        public void OnBackClick()
        {
            TrackStopwatchEvent("Back");
            // Calling Stop and then Reset leaves the session cleared for the next visit.
            this.Session.Stop();
            this.Session.Reset();

            var player = Resolver.Resolve<ISoundPlayer>();
            player.PlayResourceAsync("Sounds/ButtonClick.wav");
        }
        private void TrackStopwatchEvent(string action)
        {
            var _analyticsService = Resolver.Resolve<IAnalyticsServiceProvider>();
            // Each event goes under the name stopwatch with one action property, such as Start,
            // Stop, Split, Reset or Back.
            _analyticsService.TrackEvent("stopwatch", new Dictionary<string, string>
            {
                { "action", action }
            });
        }
    }
}
