/*
 * Shows a client's service package page with a pause and resume flow built on top of the base
 * package page, which this class is marked as providing. Controls are created in SetupControls and
 * then arranged by SetupLayout; the pause views are rebuilt whenever the pause state changes.
 * Tapping PAUSE proposes a one-week period from the first possible date and turns the button into
 * CONFIRM PAUSE. Changing the period goes through a separate pause page and comes back through
 * OnPeriodChosen. Confirming or resuming calls the client service package API, reloads the page
 * and rebuilds every control on the main thread.
 */
namespace Member.Base.Pages.ServicePackage {
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Member.Base.Api.Controllers.Services;
    using Member.Base.Api.Models;
    using Member.Base.Api.Models.ClientServicePackages.PauseInstallments;
    using Member.Base.Api.Models.Serialize.ClientServicePackage;
    using Member.Base.Resources;

    using App.Platform.Forms.Controls;
    using App.Platform.Ioc;

    using Xamarin.Forms;

    using FFImageLoading.Forms;
    using App.Platform.Commands.Navigation;
    using App.Platform.Api;

    using NodaTime;

    /// <summary>
    /// Marked as providing ClientServicePackagePage, so wherever that page is resolved through the
    /// container this progressive variant can stand in for it.
    /// </summary>
    [Provides(typeof(ClientServicePackagePage))]
    public class ProgressiveClientServicePackagePage : ClientServicePackagePage {
        /// <summary>
        /// Holds the allowance text and the chosen period in normal mode, or a single status frame
        /// once a pause exists; it is replaced, not mutated, each time the state changes.
        /// </summary>
        private View PauseDurationLayout { get; set; }

        public StackLayout PauseButtonLayout { get; set; }

        /// <summary>
        /// Content holds direct references to PauseDurationLayout and PauseButtonLayout, so this
        /// must run again after either is replaced, and SetupControls must have run first or
        /// PauseButtonLayout is null here.
        /// </summary>
        protected override void SetupLayout() {
            this.BuyButtonLayout.ClassId = "ProgressiveBottomLayout";
            this.BuyButtonLayout.StyleClass = new[] { "ProgressiveBottomLayout" };
            this.PauseButtonLayout.ClassId = "ProgressiveBottomLayout Pause";
            this.PauseButtonLayout.StyleClass = new[] { "ProgressiveBottomLayout", "ProgressiveBottomLayoutPause" };
            // The cover image takes the full width at a 16:9 height, and the label stack starts at
            // that height and fills the rest; with a 360 wide parent the image is 202.5 high and
            // the stack is parent.Height - 202.5 + 1 high.
            base.Content = new RelativeLayout {
                Children = {
                    {
                         new CachedImage{
                             Source = App.Platform.Ioc.Resolver.Resolve<Base.Services.IRuntimeSettingsService>().Session.CurrentClubSettings.TrainerDefaultCoverWallUrl,
                             Aspect = Aspect.AspectFill,
                         },
                        Constraint.Constant(0),
                        Constraint.Constant(0),
                        Constraint.RelativeToParent((parent) => parent.Width),
                        Constraint.RelativeToParent((parent) => parent.Width / 16 * 9)
                    },
                    {
                        new StackLayout {
                            StyleClass = new[] { "StackLayoutLabelsLayout" },
                            ClassId = "LabelsLayout",
                            Children = {
                                this.TitleLabel,
                                this.ExpirationLayout,
                                this.PriceValueLabel,
                                new ContentView {
                                    StyleClass = new [] {"Separator"},
                                    ClassId = "Separator",
                                    StyleId = "Separator",
                                },
                                new ScrollView {
                                    ClassId = "Scroller",
                                    Content = this.DescriptionLabel
                                },
                                this.PauseDurationLayout,
                                this.PauseButtonLayout
                            },
                        },
                        Constraint.Constant(0),
                        Constraint.RelativeToParent((parent) => parent.Width / 16 * 9),
                        Constraint.RelativeToParent((parent) => parent.Width),
                        Constraint.RelativeToParent((parent) => parent.Height - (parent.Width / 16 * 9) + 1)
                    }
                }
            };
        }

        protected override void SetupControls() {
            base.SetupControls();

            // The initial PAUSE button starts hidden; OnPageLoaded shows it only when the package
            // allows pauses.
            this.PauseButtonLayout = new StackLayout {
                StyleClass = new[] { "ProgressiveBottomLayoutPause" },
                ClassId = "Pause",
                IsVisible = false,
                Children = {
                    new Button {
                        StyleClass = new[] { "ProgressiveBottomLayoutButton" },
                        ClassId = "Pause",
                        Text = "PAUSE",
                        Command = new Command(this.StartPauseServicePackage)
                    }
                }
            };
            // Built in normal mode because no paused state is known yet; OnPageLoaded switches to
            // the paused form once the model shows a pause start.
            this.SetupPauseDurationLayout();
        }

        /// <summary>
        /// With alreadyPaused the layout is a single status frame; otherwise it shows the remaining
        /// allowance and a tappable row with the proposed period.
        /// </summary>
        private void SetupPauseDurationLayout(bool alreadyPaused = false) {
            if (alreadyPaused) {
                this.PauseDurationLayout = new Frame {
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    CornerRadius = 0, 
                    IsVisible = this.Model?.Paused ?? false ? true : this.Model?.PauseStartOn == null ? false : true,
                    BorderColor = Color.Transparent,
                    Padding = new Thickness(0, 2),
                    Margin = -1,
                    Content = new Label {
                        HorizontalTextAlignment = TextAlignment.Start,
                        FontAttributes = FontAttributes.Bold,
                        Text = (this.Model?.Paused ?? false) ? $"Package is currently paused until {this.Model?.PauseEndOn.Value.ToString("dd/MM/yy", this.Localization.Culture)}" : $"This package will be pause from {this.Model?.PauseStartOn.Value.ToString("dd/MM/yy", this.Localization.Culture)} until {this.Model?.PauseEndOn.Value.ToString("dd/MM/yy", this.Localization.Culture)}"
                    }
                };

                return;
            }

            this.PauseDurationLayout = new StackLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    new Label {
                        // Remaining allowance is the limit minus the weeks used, clamped at zero;
                        // a limit of 4 with 6 used shows 0 weeks, and a missing limit shows an
                        // empty label.
                        HorizontalOptions = LayoutOptions.Start,
                        HorizontalTextAlignment = TextAlignment.Start,
                        Text = this.Model?.ServicePackage?.PauseAllowanceLimit == null ? "" : $"You may pause this package for a maximum of {Math.Max((int)(this.Model.ServicePackage.PauseAllowanceLimit - this.Model.PauseAllowanceUsed), 0)} weeks"
                    },
                    new Frame {
                        HasShadow = false,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        CornerRadius = 0, 
                        IsVisible = this.Model?.Paused ?? false ? true : this.Model?.PauseStartOn == null ? false : true,
                        BorderColor = Color.Gray,
                        Padding = new Thickness(0, 2),
                        Margin = -1,
                        GestureRecognizers = {
                            new TapGestureRecognizer {
                                // Tapping the period row opens the pause page so the user can pick
                                // other dates.
                                Command = new Command (this.ChangePausePeriod)
                            }
                        },
                        Content = new StackLayout {
                            IsVisible = this.Model?.Paused ?? false ? true : this.Model?.PauseStartOn == null ? false : true,
                            Orientation = StackOrientation.Horizontal,
                            Children = {
                                new Label {
                                    VerticalOptions = LayoutOptions.Center,
                                    Text = this.Model?.PauseStartOn == null ? "" : $"From {this.Model?.PauseStartOn.Value.ToString("dd/MM/yy", this.Localization.Culture)} until {this.Model?.PauseEndOn.Value.ToString("dd/MM/yy", this.Localization.Culture)}"
                                },
                                new Label {
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    Text = "Change"
                                },
                                new TintImage {
                                    StyleClass = new[] { "ImageViewCellArrowImage" },
                                    ClassId = "ViewCellArrowImage"
                                }
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Needs a loaded Model. Only when no start is set yet does it take the first possible date
        /// and propose a one-week pause; an existing choice is kept. The views are then rebuilt in
        /// order: duration, button, layout.
        /// </summary>
        protected void StartPauseServicePackage() {
            if (this.Model.PossiblePauseDates.Count > 0) {
                if (this.Model.PauseStartOn == null) {
                    this.Model.PauseStartOn = this.Model.PossiblePauseDates.FirstOrDefault();
                    this.Model.PauseEndOn = this.Model.PauseStartOn.Value.PlusWeeks(1);
                }
            }


            this.SetupPauseDurationLayout();
            this.SetupPauseButton();
            this.SetupLayout();
        }


        /// <summary>
        /// The same button either resumes or confirms the pause, depending on alreadyPaused, and is
        /// always built visible.
        /// </summary>
        private void SetupPauseButton(bool alreadyPaused = false) {
            this.PauseButtonLayout = new StackLayout {
                StyleClass = new[] { "ProgressiveBottomLayout", "ProgressiveBottomLayoutPause" },
                ClassId = "ProgressiveBottomLayout Pause",
                IsVisible = true,
                Children = {
                    new Button {
                        StyleClass = new[] { "ProgressiveBottomLayoutButton"},
                        ClassId = "ProgressiveBottomLayout Pause",
                        Text = alreadyPaused ? "RESUME" : "CONFIRM PAUSE",
                        Command = new Command(async () => {
                            if (alreadyPaused) {
                                await this.UnPauseClientPackage();
                            } else {
                                await this.PauseClientPackage();
                            }
                        })
                    }
                }
            };
        }

        /// <summary>
        /// Any exception from the request or from reading the dates shows the error alert, but a
        /// response that is not Success shows nothing.
        /// </summary>
        private async Task PauseClientPackage() {
            try {
                var response = await new ClientServicePackagesController().PauseInstallmentsAsync(this.Model.Id, new Request {
                    Pause = new Request.PauseHash {
                        Since = this.Model.PauseStartOn.Value,
                        Duration = (int)Period.Between(this.Model.PauseStartOn.Value, this.Model.PauseEndOn.Value, PeriodUnits.Weeks).Weeks
                    }
                });
                if (response.StatusCode == StatusCode.Success) {
                    // Reloading first means the alert and the rebuilt views reflect the model
                    // returned by the server.
                    await this.LoadPageAsync();
                    await this.DisplayAlert("Paused", $"Package successfully paused  from {this.Model?.PauseStartOn.Value.ToString("dd/MM/yy", this.Localization.Culture)} until {this.Model?.PauseEndOn.Value.ToString("dd/MM/yy", this.Localization.Culture)}", "Ok");

                    // Hidden at once so the old buttons cannot be pressed again before the
                    // rebuild.
                    this.PauseButtonLayout.IsVisible = false;
                    this.PauseDurationLayout.IsVisible = false;

                    // The rebuild replaces views, so it is posted to the UI thread; SetupControls
                    // must come before SetupLayout, and OnPageLoaded then applies the paused
                    // state.
                    Device.BeginInvokeOnMainThread (() => {
                        this.SetupControls();
                        this.SetupLayout();
                        this.OnPageLoaded();
                    });
                }
            } catch (Exception) {
                await this.DisplayAlert("Error", "It appears you cannot pause this package", "Ok");
            }
        }

        /// <summary>
        /// Same flow as pausing: reload, alert, hide the old views and rebuild on the main thread;
        /// exceptions give the error alert and a status that is not Success is silent.
        /// </summary>
        private async Task UnPauseClientPackage() {
            try {
                var result = await new ClientServicePackagesController().UnpauseInstallmentsAsync(this.Model.Id, new Api.Models.ClientServicePackages.UnpauseInstallments.Request());

                if (result.StatusCode == StatusCode.Success) {
                    await this.LoadPageAsync();

                    await this.DisplayAlert("Resumed", $"Package successfully resumed", "Ok");

                    this.PauseButtonLayout.IsVisible = false;
                    this.PauseDurationLayout.IsVisible = false;

                    Device.BeginInvokeOnMainThread (() => {
                        this.SetupControls();
                        this.SetupLayout();
                        this.OnPageLoaded();
                    });
                }
            } catch (Exception) {
                await this.DisplayAlert("Error", "It appears you cannot resume this package", "Ok");
            }
        }

        protected void ChangePausePeriod() {
            // Fades the row from 0.4 to full opacity as tap feedback.
            this.PauseDurationLayout.Animate("PauseDurationLayoutTap", d => this.PauseDurationLayout.Opacity = d, 0.4, 1);


            // The pause page gets the shared Model and a callback, so the dates it chooses are
            // read back from the same model in OnPeriodChosen.
            new NavigationCommand<Show, ClientServicePackagePausePage>(this.Navigation).WithCustomLambda(page => {
                page.OnPeriodChosen = this.OnPeriodChosen;
            }).Execute(this.Model);
        }

        /// <summary>
        /// Rebuilds in normal mode with the dates now on the model, in the same order as
        /// StartPauseServicePackage.
        /// </summary>
        private void OnPeriodChosen() {
            this.SetupPauseDurationLayout();
            this.SetupPauseButton();
            this.SetupLayout();
        }


        protected override void OnPageLoaded() {
            base.OnPageLoaded();


            this.TitleLabel.Text = UIConfig.ToUpperIfConfigured(this.TitleLabel.Text);
            this.TitleLabel.StyleClass = new[] { "ProgressiveBold" };
            this.TitleLabel.ClassId += " ProgressiveBold";

            if (this.Model == null) {
                return;
            }

            // Shows the initial PAUSE button only when the package has pauses enabled; a missing
            // package counts as disabled.
            this.PauseButtonLayout.IsVisible = this.Model.ServicePackage?.PauseAllowanceEnabled ?? false;

            // Any pause start, scheduled or active, switches the page to the status frame and the
            // RESUME button.
            if (this.Model.PauseStartOn != null) {
                this.SetupPauseDurationLayout(true);
                this.SetupPauseButton(true);
                this.SetupLayout();
            }
        }
    }
}
