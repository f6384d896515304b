/*
 * Settings screen with one switch for the stopwatch preparation countdown. The switch is loaded
 * from the stored stopwatch settings, and each toggle writes the new value back; StopwatchPage
 * reads that value the next time it appears.
 */
using Member.Base.Commands;
using Xamarin.Forms;

namespace Member.Base.Pages.Stopwatch
{
    [App.Platform.Ioc.Provides(typeof(StopwatchSettingsPage))]
    public class StopwatchSettingsPage : AsyncContentPage
    {
        /// <summary>
        /// Shows on until the stored value arrives.
        /// </summary>
        public Switch Switch { get; set; } = new Switch() 
        {
            IsToggled = true,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        public Label CaptionLabel { get; set; }
        public Label DescriptionLabel { get; set; }

        protected override void SetupUI()
        {
            base.SetupUI();

            this.Title = Localization.StopwatchSettingsPage.Title;
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            DescriptionLabel = new Label()
            {
                StyleClass = new System.Collections.Generic.List<string>() { "DescriptionLabel" },
                StyleId = "DescriptionLabel",
                Text = Localization.StopwatchSettingsPage.Description,
                HorizontalTextAlignment = TextAlignment.Center
            };

            CaptionLabel = new Label()
            {
                StyleId = "CaptionLabel",
                Text = Localization.StopwatchSettingsPage.Caption,
                VerticalOptions = LayoutOptions.Center
            };
            
            // The load finishes off the main thread, so the switch is updated on it. The Toggled
            // handler is attached only after the stored value is set, so loading the value does
            // not trigger a save.
            Member.Base.Models.Settings.Stopwatch.Instance().ContinueWith((task) => 
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => 
                {
                    Switch.IsToggled = task.Result.Countdown;
                    Switch.Toggled += OnSwitchToggled;
                });
            });
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            var mainLayout = new StackLayout();

            // Caption and switch share one horizontal row, and the description sits below it with
            // 20 units of top padding.
            mainLayout.Children.Add(new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                StyleClass = new System.Collections.Generic.List<string>() { "StackLayoutInnerStackLayout" },
                StyleId = "InnerStackLayout",
                Children = { CaptionLabel, Switch }
            });
            mainLayout.Children.Add(new StackLayout()
            {
                Padding = new Thickness(0, 20, 0, 0),
                Children =
                {
                    DescriptionLabel
                }
            });

            this.Content = mainLayout;
        }

        /// <summary>
        /// Reads the current settings and saves them back with only Countdown changed, so other
        /// stored fields keep their values.
        /// </summary>
        protected async void OnSwitchToggled(object sender, ToggledEventArgs e) 
        {
            var settings = await Member.Base.Models.Settings.Stopwatch.Instance();
            settings.Countdown = e.Value;
            await Member.Base.Models.Settings.Stopwatch.Save(settings);
        }
        
    }
}
