/*
 * Shows one class occurrence with a banner image or livestream at the top and its details below,
 * building on the base occurrence page's controls and Model. The setup methods create the
 * livestream button, a two-row grid and a toolbar star. LoadPageAsync lets the base load the Model
 * and then fetches the related service for its starred state and image. OnPageLoaded fills the
 * labels, picks how the livestream is presented and adds a tappable booked-spot link. It runs
 * again after a star toggle and after an action request, so it removes the spot view it added
 * before building a new one.
 */
using App.Platform;
using App.Platform.Api;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Helpers;
using App.Platform.Forms.Pages;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Occurrences.RoomMap;
using Member.Base.Api.Models.Serialize.Occurrence;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Action = Member.Base.Api.Models.Serialize.Occurrence.Action;
using Show = Member.Base.Api.Models.Serialize.Service.Show;

namespace Member.Base.Pages.Schedule
{
    /// <summary>
    /// Progressive occurrence page.
    /// </summary>
    public class ProgressiveOccurrencePage : OccurrencePage
    {
        /// <summary>
        /// Description stack.
        /// </summary>
        private StackLayout DescriptionStack;

        /// <summary>
        /// Booked spot view currently shown in the description stack.
        /// </summary>
        private View _spotView;

        /// <inheritdoc/>
        protected Grid _pageLayout;

        /// <inheritdoc/>
        protected LoadingStackLayout ToolbarStarButtonLoadingStackLayout { get; set; }

        /// <summary>
        /// Gets service durations label.
        /// </summary>
        public Label DurationSizeLabel { get; } = new Label
        {
            StyleClass = new[] { "ScrollerStackLayoutLabel" },
        };

        /// <summary>
        /// Gets service trainer label.
        /// </summary>
        public Label TrainerLabel { get; } = new Label();

        /// <summary>
        /// Gets web view for livestreaming.
        /// </summary>
        public EmbeddedVideoWebView VideoView { get; } = new EmbeddedVideoWebView
        {
            Opacity = 0,
        };

        /// <summary>
        /// Gets or sets livestreaming button.
        /// </summary>
        public ExtendedButton LivestreamButton { get; set; }

        /// <summary>
        /// Gets image.
        /// </summary>
        public CircleImage Image { get; } = new CircleImage
        {
            Source = App.Platform.Ioc.Resolver.Resolve<Base.Services.IRuntimeSettingsService>().Session.CurrentClubSettings.TrainerDefaultCoverWallUrl,
            Aspect = Aspect.AspectFill,
        };

        /// <summary>
        /// Gets or sets service.
        /// </summary>
        public Show Service { get; set; }

        /// <inheritdoc/>
        protected override void SetupControls()
        {
            // The base creates the shared labels, ActionView and ActivityIndicator that
            // SetupLayout places in the grid.
            base.SetupControls();

            // Starts fully transparent. OnPageLoaded fades it in only when the livestream has
            // neither a YouTube id nor a Vimeo origin; otherwise it removes the button from the
            // grid.
            LivestreamButton = new ExtendedButton
            {
                Opacity = 0.0d,
                Text = "  JOIN SESSION  ",

                CornerRadius = 0,
            };
            LivestreamButton.SetStyleClass(new[] { "LivestreamButton" });
        }

        /// <inheritdoc/>
        protected override void SetupLayout()
        {
            // Cleared so that this page has no locations button.
            ToolbarLocationsButton = null;

            // This is the display width converted from pixels to device-independent units by
            // dividing by the density. For example, 1080 px at density 3 gives 360.
            var screenHeight = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            // Gives the top row a 16:9 height from that width, so 360 becomes 360 / 16 * 9 =
            // 202.5.
            var imageHeight = screenHeight / 16 * 9;

            _pageLayout = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = imageHeight },

                    new RowDefinition { Height = GridLength.Star },
                }
            };

            // Added without a row, so the image, livestream button and video view all go to row 0
            // and overlap; the later-added views draw on top of the image.
            _pageLayout.Children.Add(Image);
            _pageLayout.Children.Add(LivestreamButton);
            _pageLayout.Children.Add(VideoView);

            DescriptionStack = new StackLayout
            {
                Children =
                {
                    TimeLabel,
                    ServiceTitleLabel,
                    LocationLabel,
                    TrainerLabel,
                },
            };

            var childrenStack = new StackLayout
            {
                StyleClass = new[] { "StackLayoutLabelsLayout" },
                ClassId = "LabelsLayout",
                Children =
                {
                    DescriptionStack,

                    new ContentView
                    {
                        StyleClass = new[] { "Separator" },
                        ClassId = "Separator",
                        StyleId = "Separator",
                    },

                    new ScrollView
                    {
                        ClassId = "Scroller",

                        Content = new StackLayout
                        {
                            StyleClass = new[] { "ScrollerStackLayout" },

                            Children =
                            {
                                DurationSizeLabel,
                                ServiceDescriptionLabel,
                            },
                        },
                    },

                    ActionView,
                }
            };

            // The details stack goes to column 0, row 1, the star-sized row that takes the
            // remaining height.
            _pageLayout.Children.Add(childrenStack, 0, 1);
            _pageLayout.Children.Add(ActivityIndicator);

            // Spans both rows so that the loading indicator covers the whole page, not just the
            // banner.
            Grid.SetRowSpan(ActivityIndicator, 2);

            Content = _pageLayout;
        }

        /// <inheritdoc/>
        protected async override Task LoadPageAsync()
        {
            // Shown before loading starts and hidden again in OnPageLoaded.
            ActivityIndicator.IsVisible = true;

            await base.LoadPageAsync();

            // When the base could not supply a Model, there is no service id to fetch, so the
            // method stops here.
            if (Model == null)
            {
                return;
            }

            // Get service for star property.
            var serviceResult = await new ServicesController().ShowAsync(Model.ServiceId);
            // On failure, Service stays unset and the star is removed, using the iOS loading
            // wrapper when it exists and otherwise the bare button, because that is what
            // SetupToolbar inserted.
            if (serviceResult.StatusCode != StatusCode.Valid)
            {
                ToolbarElements.Remove((View)ToolbarStarButtonLoadingStackLayout ?? ToolbarStarButton);
                return;
            }

            Service = serviceResult.Service;
        }

        /// <inheritdoc/>
        protected override void OnPageLoaded()
        {
            // The base is called first. The null check after it keeps every following step from
            // reading a missing Model.
            ActivityIndicator.IsVisible = false;

            base.OnPageLoaded();

            if (Model == null)
            {
                return;
            }

            // Livestream handling applies only to an occurrence the user has joined and that has a
            // livestream URL; otherwise the image and the hidden button stay as they are.
            if (Model.IsJoined && Model.LivestreamUrl != null)
            {
                // YouTube is embedded only when an id is present. Without one, the origin falls
                // through to the button branch.
                if (Model.LivestreamOrigin == "youtube" && Model.LivestreamYoutubeId != null)
                {
                    _pageLayout.Children.Remove(LivestreamButton);

                    // Builds an embed address from the YouTube id with autoplay and inline
                    // playback, then fades the view in over 1500 ms at 16 ms steps.
                    VideoView.Source = $"https://www.youtube.com/embed/{Model.LivestreamYoutubeId}?modestbranding=1&playsinline=1&autoplay=1&showinfo=0&rel=0&fs=1";
                    VideoView.Animate("opacityAnimation", (d) => VideoView.Opacity = d, 16, 1500);
                }
                else if (Model.LivestreamOrigin == "vimeo")
                {
                    _pageLayout.Children.Remove(LivestreamButton);

                    // Vimeo is embedded as HTML produced by VideoNetworks, with the stream URL as
                    // the base URL.
                    VideoView.Source = new HtmlWebViewSource
                    {
                        Html = VideoNetworks.EmbedVideoCode(Model.LivestreamUrl ?? string.Empty, null, null, false),
                        BaseUrl = Model.LivestreamUrl,
                    };

                    VideoView.Animate("opacityAnimation", (d) => VideoView.Opacity = d, 16, 1500);
                }
                else
                {
                    _pageLayout.Children.Remove(VideoView);

                    // For any other origin, the button opens the stream URL outside the page and
                    // is faded in.
                    LivestreamButton.Command = new Command(() => { TalrilinObsolete.OpenUri(new Uri(Model.LivestreamUrl)); });

                    VideoView.Animate("opacityAnimation", (d) => VideoView.Opacity = d, 16, 1500);
                    LivestreamButton.Animate("opacityAnimation", (d) => LivestreamButton.Opacity = d, 16, 1500);
                }
            }

            // The service image replaces the default trainer cover only when it is non-blank;
            // otherwise the current source is kept.
            Image.Source = !string.IsNullOrWhiteSpace(Service?.ServiceImageUrl) ? Service.ServiceImageUrl : Image.Source;

            // Converts the time to local time, formats it with the page pattern and culture, then
            // removes every period from the result.
            TimeLabel.Text = Model.OccursAt.ToLocal().ToString(Localization.ProgressiveOccurrenceDatePattern, Localization.Culture).Replace(".", string.Empty);
            ServiceTitleLabel.Text = Model.ServiceTitle;
            // Shows just the location name when it equals the sub-location name; otherwise it
            // shows "Name (Sub)".
            LocationLabel.Text = Localization.OccurrencePage.At + " " + (Model.LocationName == Model.SubLocationName ? Model.LocationName : string.Format(Model.LocationName + " (" + Model.SubLocationName + ")"));

            // Built piece by piece. For example, 1 hour, 30 minutes and a group size of 12 give "1
            // <hour> 30 <mins> | 12 <attendees>", with the plural hour word used only above 1.
            var durationSize = string.Empty;

            if (Model.DurationInHours > 0)
            {
                var hour = Model.DurationInHours > 1 ? Localization.ServicePage.Hours : Localization.ServicePage.Hour;
                durationSize += $"{Model.DurationInHours} {hour} ";
            }

            if (Model.DurationInMinutes > 0)
            {
                durationSize += $"{Model.DurationInMinutes} {Localization.ServicePage.Mins} ";
            }

            // The trainer line is filled only together with the attendee count. Otherwise
            // TrainerLabel keeps its previous text.
            if (Model.ShowFreeSpaces)
            {
                durationSize += $"| {Model.ServiceGroupSize} {Localization.ServicePage.Attendees}";

                TrainerLabel.Text = Localization.OccurrencePage.With + " " + Model.TrainerName;
            }

            DurationSizeLabel.Text = durationSize;
            DurationSizeLabel.StyleClass = new[] { "ScrollerStackLayoutLabel", "ProgressiveBold" };
            DurationSizeLabel.ClassId += " ProgressiveBold";

            ServiceDescriptionLabel.Text = Model.ServiceDescription;

            // Service is null when the fetch failed, and the star styles are then left as they
            // are. ToggleStarred re-runs this method so that the icon follows the new state.
            if (ToolbarStarButton != null && Service != null)
            {
                ToolbarStarButton.StyleId = Service.Starred ? "Filled Toolbar Star Button" : "Empty Toolbar Star Button";
                ToolbarStarButton.ClassId = Service.Starred ? "FilledToolbarStarButton" : "EmptyToolbarStarButton";
                ToolbarStarButton.StyleClass = new[] { Service.Starred ? "ToolbarLayoutButtonFilledToolbarStarButton" : "ToolbarLayoutButtonEmptyToolbarStarButton" };
            }

            // Removes the previous spot link so repeated calls do not stack duplicates in the
            // description stack.
            if (_spotView != null)
            {
                DescriptionStack.Children.Remove(_spotView);
                _spotView = null;
            }

            // The spot link exists only for joined occurrences that use a room map.
            if (Model.WithRoomMap && Model.IsJoined)
            {
                var spotView = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,

                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,

                    Children =
                    {
                        new ExtendedLabel
                        {
                            Text = $"Booked on ",

                            FontSize = 14,
                        },

                        new ExtendedLabel
                        {
                            Text = $"Bike {Model.RoomMapSpotNumber}",

                            StyleClass = new[] { "BookOnLabel" },
                            ClassId = "BookOnLabel",
                            FontSize = 14,

                            GestureRecognizers =
                            {
                                new TapGestureRecognizer
                                {
                                    // Each tap fetches a fresh room map for this occurrence.
                                    // Nothing opens when the response carries no occurrence.
                                    Command = new Command(async () =>
                                    {
                                        var roomMapResult = await new OccurrencesController().RoomMapAsync(Model.Id);
                                        if (roomMapResult.Occurrence != null)
                                        {
                                            var roomMapPage = new ShowRoomMapPage
                                            {
                                                Model = roomMapResult.Occurrence,
                                                OccursAt = Model.OccursAt,
                                                ServiceTitle = Model.ServiceTitle,

                                                SpotSelectedAction = (spotId) =>
                                                {
                                                    // The map page writes the chosen spot back into the
                                                    // Model, so the next open preselects it.
                                                    Model.RoomMapSpotId = spotId;
                                                },

                                                SelectedSpotId = Model.RoomMapSpotId,
                                            };

                                            // The map page view is updated only after the push has
                                            // been awaited.
                                            await NavigationHelper.PushWithActionAsync(Navigation, roomMapPage);
                                            roomMapPage.UpdateView();
                                        }
                                    }),
                                }
                            },
                        },
                    }
                };

                DescriptionStack.Children.Add(spotView);
                _spotView = spotView;

                // Add action requested event.
                ActionView.ActionRequested += async (Form form, Action action) =>
                {
                    // Hide spot view.
                    spotView.IsVisible = false;
                    // Reload.
                    await LoadPageAsync();
                };
            }
        }

        /// <inheritdoc/>
        protected override void SetupToolbar()
        {
            base.SetupToolbar();

            // Starts with the empty-star style; OnPageLoaded switches it once the service is
            // known.
            ToolbarStarButton = new Button
            {
                StyleClass = new[] { "ToolbarLayoutButtonEmptyToolbarStarButton" },
                StyleId = "Empty Toolbar Star Button",
                ClassId = "EmptyToolbarStarButton",

                VerticalOptions = LayoutOptions.CenterAndExpand,

                Command = new Command(ToggleStarred),
            };

            // On iOS the button is wrapped in a LoadingStackLayout so that ToggleStarred can show
            // a loading state. On other platforms the wrapper stays null and no loading is shown.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ToolbarStarButtonLoadingStackLayout = new LoadingStackLayout
                {
                    Children = { ToolbarStarButton }
                };

                // Inserted at index 0 so the star comes before the base toolbar elements.
                ToolbarElements.Insert(0, ToolbarStarButtonLoadingStackLayout);
            }
            else
            {
                ToolbarElements.Insert(0, ToolbarStarButton);
            }
        }

        /// <summary>
        /// Invoke when toolbar star button clicked.
        /// </summary>
        protected async void ToggleStarred()
        {
            // Nothing happens until LoadPageAsync has fetched the service successfully.
            if (Service == null)
            {
                return;
            }

            if (ToolbarStarButtonLoadingStackLayout != null)
            {
                ToolbarStarButtonLoadingStackLayout.IsLoading = true;
            }

            // The local flag is flipped before the request, and the request's result is not
            // checked, so the icon shows the new state in either case.
            Service.Starred = !Service.Starred;

            await new StarsController().StarService(Service.Id, Service.Starred);

            if (ToolbarStarButtonLoadingStackLayout != null)
            {
                ToolbarStarButtonLoadingStackLayout.IsLoading = false;
            }
            
            // Re-runs the whole population step, not only the star styles, so the labels and spot
            // link are rebuilt as well.
            OnPageLoaded();
        }
    }
}
