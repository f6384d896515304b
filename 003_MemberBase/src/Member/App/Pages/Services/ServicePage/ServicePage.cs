/*
 * Shows one service and lets the member book it or star it. LoadPageAsync fetches the service for
 * ModelId through ServicesController.ShowAsync and stores it in Model. OnPageLoaded then copies
 * Model into the labels, the video view and the star button style. Every handler returns early
 * while Model is null. The book button picks the next page by group size. The star button flips
 * Model.Starred, sends the new value through StarsController, and re-runs OnPageLoaded to restyle
 * the button.
 */
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.Service;
using Member.Base.Api.Models.Services.Index;
using Member.Base.Commands;
using Member.Base.Pages.Schedule;
using Member.Base.Views;
using Member.Base.Views.BottomToolbars;
using App.Platform.Api;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Member.Base.Pages.Services {
    [Provides(typeof(ServicePage))]
    public class ServicePage : AsyncContentPage {
        public Label TitleLabel { get; set; }
        public Label DescriptionLabel { get; set; }
        public Label DurationLabel { get; set; }
        public Label GroupSizeLabel { get; set; }
        public Image LogoImage { get; set; }
        public Button BookButton { get; set; }
        protected LoadingStackLayout ToolbarStarButtonLoadingStackLayout { get; set; }
        protected SmartVideoView VideoView { get; set; }

        /// <summary>
        /// This must be set before the page loads; ServicesPage assigns it in the navigation
        /// initializer.
        /// </summary>
        public long ModelId { get; set; }
        /// <summary>
        /// This stays null until a successful load, and a failed load leaves it unchanged.
        /// </summary>
        public Show Model { get; set; }

        protected override void SetupControls() {
            Title = Localization.ServicePage.Title;
            TitleLabel = new Label {
                StyleClass = new [] { "StackLayoutStackLayoutLabelTitleLabel" },
                ClassId = "TitleLabel",
                StyleId = "TitleLabel"
            };
            DurationLabel = new Label {
                ClassId = "DurationLabel",
                StyleId = "DurationLabel"
            };
            DescriptionLabel = new Label {
                StyleClass = new [] { "ScrollerStackLayoutLabel" },
                ClassId = "DescriptionLabel",
                StyleId = "DescriptionLabel"
            };
            GroupSizeLabel = new Label {
                ClassId = "GroupSizeLabel",
                StyleId = "GroupSizeLabel"
            };
            VideoView = new SmartVideoView { ClassId = "Service Video View", StyleId = "Service Video View" };
            LogoImage = new Image();

            ToolbarLocationsButton = GetToolbarLocationsButton(true);

            BookButton = new Button {
                StyleClass = new [] { "BookSectionBookButton", "ProgressiveBottomLayoutButton" },
                Text = Localization.ServicePage.BookButtonText,
                StyleId = "BookButton",
                Command = new Command(() => {
                    // A tap before the service has loaded does nothing.
                    if (Model == null) {
                        return;
                    }
                    // Services for more than one attendee open the club schedule, which receives
                    // only the Id and title in a new Index. A GroupSize of 1 or less opens
                    // TimeslotsPage with the full Model.
                    if (Model.GroupSize > 1) {
                        new PushNavigationCommand<ClubSchedulePage>(Navigation, page => {
                            page.Service = new Member.Base.Api.Models.Serialize.Service.Index {
                                Id = Model.Id,
                                ServiceTitle = Model.ServiceTitle
                            };
                        }).Execute(null);
                    } else {
                        new PushNavigationCommand<TimeslotsPage>(Navigation, page => {
                            page.Service = Model;
                        }).Execute(null);
                    }
                })
            };
        }

        protected override void SetupLayout() {
            Content = new StackLayout {
                Children = {
                    new StackLayout {
                        Children = {
                            TitleLabel,
                            new StackLayout {
                                ClassId = "BookSection",
                                Children = {
                                    new StackLayout {
                                        Children = { DurationLabel, GroupSizeLabel }
                                    },
                                    BookButton
                                }
                            },
                            new StackLayout {
                                Children = {
                                    new ScrollView {
                                        Content = DescriptionLabel
                                    }
                                },
                                ClassId = "DescriptionLabel"
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// On iOS the star button sits in a LoadingStackLayout that shows a loading state during
        /// the server call. On other platforms that layout stays null, so no loading state is
        /// shown.
        /// </summary>
        protected async void ToggleStarred() {
            if (Model == null) {
                return;
            }

            if (ToolbarStarButtonLoadingStackLayout != null) {
                ToolbarStarButtonLoadingStackLayout.IsLoading = true;
            }

            // The local flag is flipped first, and the flipped value is what gets sent to the
            // server.
            Model.Starred = !Model.Starred;
            await new StarsController().StarService(Model.Id, Model.Starred);

            if (ToolbarStarButtonLoadingStackLayout != null) {
                ToolbarStarButtonLoadingStackLayout.IsLoading = false;
            }

            // Re-running OnPageLoaded switches the star button between its filled and empty style
            // ids and classes.
            OnPageLoaded();
        }

        protected override async Task LoadPageAsync() {
            var response = await new ServicesController().ShowAsync(ModelId);
            // On any non-OK status the page reports failure and keeps the previous Model.
            if (response.StatusCode != StatusCode.OK) {
                OnPageFailed();
                return;
            }

            Model = response.Service;
        }

        protected override void SetupToolbar() {
            base.SetupToolbar();

            // The button starts in the empty style; OnPageLoaded switches it once the starred
            // state is known.
            ToolbarStarButton = new Button {
                StyleClass = new[] { "ToolbarLayoutButtonEmptyToolbarStarButton" },
                StyleId = "Empty Toolbar Star Button",
                ClassId = "EmptyToolbarStarButton",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Command = new Command(ToggleStarred)
            };

            if (Device.RuntimePlatform == Device.iOS) {
                ToolbarStarButtonLoadingStackLayout = new LoadingStackLayout {
                    Children = { ToolbarStarButton }
                };

                // Inserting at index 0 places the star control before the elements that
                // base.SetupToolbar already added.
                ToolbarElements.Insert(0, ToolbarStarButtonLoadingStackLayout);
            } else {
                ToolbarElements.Insert(0, ToolbarStarButton);
            }
        }

        protected override void OnPageLoaded() {
            if (Model == null) {
                return;
            }

            TitleLabel.Text = Model.ServiceTitle;
            DescriptionLabel.Text = Model.Declaration;
            // The format receives hours as argument 0 and minutes as argument 1.
            DurationLabel.Text = string.Format(Localization.ServicePage.DurationLabelFormat, Model.DurationInHours, Model.DurationInMinutes);
            GroupSizeLabel.Text = string.Format(Localization.ServicePage.GroupSizeLabelFormat, Model.GroupSize);

            // The video view is hidden when the URL is null or empty.
            VideoView.IsVisible = !string.IsNullOrEmpty(Model.VideoUrl);
            VideoView.Url = Model.VideoUrl;

            // This guard covers the case where OnPageLoaded runs before SetupToolbar has created
            // the button.
            if (ToolbarStarButton != null) {
                ToolbarStarButton.StyleId = Model.Starred ? "Filled Toolbar Star Button" : "Empty Toolbar Star Button";
                ToolbarStarButton.ClassId = Model.Starred ? "FilledToolbarStarButton" : "EmptyToolbarStarButton";
                ToolbarStarButton.StyleClass = new[] {
                    Model.Starred ? "ToolbarLayoutButtonFilledToolbarStarButton" : "ToolbarLayoutButtonEmptyToolbarStarButton"
                };
            }
        }
    }
}
