/*
 * Displays one occurrence and lets the current linked client act on it. SetupControls creates the
 * labels and the ActionView, and SetupLayout arranges them above a linked-clients bottom toolbar.
 * LoadPageAsync fetches the occurrence for ModelId into Model, and OnPageLoaded copies its fields
 * into the labels, so ModelId must be set before the page loads. Buttons in ActionView raise
 * ActionRequested, which runs PerformAction. PerformAction locks the view and sends the action to
 * OccurrencesController. Depending on the case, it may ask to confirm a late cancel, request a
 * room-map spot, offer to buy credits, or move to the waiting list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Forms;
using App.Platform.Forms.Pages;
using App.Platform.Forms.Helpers;
using App.Platform.Ioc;
using App.Platform.Providers;
using App.Platform.Utils;
using App.Platform;
using Member.Base.Api.Models.Serialize.Occurrence;
using Member.Base.Api.Models.Serialize.Client;
using Member.Base.Api.Models.Occurrences.Show;
using Member.Base.Api.Models.Occurrences.RoomMap;
using Member.Base.Api.Models.ServiceCategories.Index;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Commands;
using Member.Base.Pages.ServicePackage;
using Member.Base.Services;
using Member.Base.Views;
using Member.Base.Views.Schedule;
using Xamarin.Forms;

namespace Member.Base.Pages.Schedule
{
    [Provides(typeof(OccurrencePage))]
    public class OccurrencePage
    : AsyncContentPage
    {
        protected Label TimeLabel;
        protected Label ServiceTitleLabel;
        protected Label LocationLabel;
        /// <summary>
        /// Renders the action buttons for the loaded occurrence and reports the user's choice
        /// through ActionRequested.
        /// </summary>
        protected ActionView<Member.Base.Api.Models.Serialize.Occurrence.Form> ActionView;
        protected StackLayout ServiceDescriptionLayout;


        /// <summary>
        /// May be null. OnPageLoaded only sets its source and visibility when it is present.
        /// </summary>
        protected Image LogoImage { get; set; }
        public Label BigServiceTitleLabel { get; set; }
        public Label ServiceDurationLabel { get; set; }
        public Label ServiceGroupSizeLabel { get; set; }
        protected Label ServiceDescriptionLabel { get; set; }

        /// <summary>
        /// Id sent to ShowAsync in LoadPageAsync. It must be assigned before the page starts
        /// loading.
        /// </summary>
        public long ModelId { get; set; }
        /// <summary>
        /// Null until LoadPageAsync runs. If it is still null afterwards, OnPageLoaded returns
        /// early and the labels stay empty.
        /// </summary>
        public Member.Base.Api.Models.Serialize.Occurrence.Form Model { get; set; }


        protected override void SetupControls()
        {
            base.SetupControls();

            this.ActionView = new ActionView<Member.Base.Api.Models.Serialize.Occurrence.Form>(true);
            // PerformAction is async void, so it handles its own exceptions rather than returning
            // them to the view.
            this.ActionView.ActionRequested += (occurrence, action) =>
            {
                this.PerformAction(occurrence, action);
            };
            this.ActionView.UpdateTranslations(ActionView<Member.Base.Api.Models.Serialize.Occurrence.Form>.FullTranslations);

            this.TimeLabel = new Label { ClassId = "TimeLabel", StyleId = "TimeLabel" };
            this.ServiceTitleLabel = new Label { ClassId = "ServiceTitleLabel", StyleId = "ServiceTitleLabel" };
            this.LocationLabel = new Label { ClassId = "LocationLabel", StyleId = "LocationLabel" };
            this.BigServiceTitleLabel = new Label { ClassId = "BigServiceTitleLabel", StyleId = "BigServiceTitleLabel" };

            this.ServiceDurationLabel = new Label
            {
                ClassId = "DurationLabel",
                StyleId = "DurationLabel"
            };

            this.ServiceDescriptionLabel = new Label
            {
                StyleClass = new [] { "ScrollerStackLayoutLabel" },
                ClassId = "DescriptionLabel",
                StyleId = "DescriptionLabel"
            };

            this.ServiceGroupSizeLabel = new Label
            {
                ClassId = "GroupSizeLabel",
                StyleId = "GroupSizeLabel"
            };

            this.ServiceDescriptionLayout = new StackLayout
            {
                ClassId = "ServiceDescription",
                Children =
                {
                    this.ServiceDescriptionLabel
                }
            };

            ToolbarLocationsButton = GetToolbarLocationsButton(true);
        }


        protected override async Task LoadPageAsync()
        {
            // Fetches the occurrence for the current linked client, so the returned state belongs
            // to that client rather than to the signed-in user alone.
            var scheduleResponse = await new OccurrencesController().ShowAsync(
                this.ModelId,
                new Member.Base.Api.Models.Occurrences.Show.Request {
                    ClientId = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current.Id
                });
            Model = scheduleResponse.Occurrence;

            // A past occurrence offers no actions, so ActionView is hidden. A null Model counts as
            // not past.
            if( Model?.IsPast ?? false )
            {
                ActionView.IsVisible = false;
            }
        }


        protected override void OnPageLoaded()
        {
            if(this.Model == null)
            {
                return;
            }

            if(LogoImage != null) {
                if(!String.IsNullOrEmpty(this.Model.ServiceLogoUrl))
                {
                    LogoImage.Source = new Uri(this.Model.ServiceLogoUrl);
                    LogoImage.IsVisible = true;
                }
                else
                {
                    LogoImage.IsVisible = false;
                }
            }

            // Converts OccursAt to local time and formats it with the localized pattern and
            // culture.
            this.TimeLabel.Text = this.Model.OccursAt.ToLocal().ToString(
                this.Localization.OccurrencePage.TimeLabelFormat, this.Localization.Culture);
            this.ServiceTitleLabel.Text = this.Model.ServiceTitle;
            this.BigServiceTitleLabel.Text = this.Model.ServiceTitle;
            // For example, location "Main" with sub-location "Main" gives "at Main", while
            // sub-location "Studio 2" gives "at Main (Studio 2)".
            this.LocationLabel.Text = this.Model.LocationName == this.Model.SubLocationName ?
                $"at {this.Model.LocationName}" : $"at {this.Model.LocationName} ({this.Model.SubLocationName})";

            this.ServiceDurationLabel.Text = String.Format(
                this.Localization.OccurrencePage.DurationLabelFormat, this.Model.Duration);
            this.ServiceGroupSizeLabel.Text = String.Format(
                this.Localization.OccurrencePage.GroupSizeLabelFormat, this.Model.ServiceGroupSize);
            this.ServiceDescriptionLabel.Text = this.Model.ServiceDescription;
            // The description block is hidden when the description is null or empty.
            this.ServiceDescriptionLayout.IsVisible = !String.IsNullOrEmpty(this.Model.ServiceDescription);
			// Redraws the action buttons from the freshly loaded model.
			this.ActionView.UpdateView(this.Model);
        }


        protected override void SetupLayout()
        {
            this.ClassId = "OccurrencePage";

            this.Content = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Children =
                        {
                            this.BigServiceTitleLabel,

                            new StackLayout
                            {
                                ClassId = "Occurrence",
                                Children =
                                {
                                    new StackLayout
                                    {
                                        Children =
                                        {
                                            this.TimeLabel,
                                            this.ServiceTitleLabel,
                                            this.LocationLabel
                                        }
                                    },
									this.ActionView
                                }
                            },

                            new StackLayout
                            {
                                ClassId = "ServiceSummary",
                                Children =
                                {
                                    this.ServiceDurationLabel,
                                    this.ServiceGroupSizeLabel
                                }
                            },

                            this.ServiceDescriptionLayout
                        }
                    }
                }
            };

            // Choosing another booking client on the toolbar re-renders the page through
            // UpdateView.
            this.BottomToolbar = new LinkedClientsBottomToolbar()
            {
                OnBookingClientChanged = (client) =>
                {
                    this.UpdateView();
                }
            };
            (this.Content as StackLayout).Children.Add(BottomToolbar);
        }


        /// <summary>
        /// Handles every action raised by ActionView. The whole body is in a try block, so any
        /// exception is logged, the view is unlocked and refreshed, and a generic warning is shown.
        /// </summary>
        protected async void PerformAction(Member.Base.Api.Models.Serialize.Occurrence.Form occurrence, Member.Base.Api.Models.Serialize.Occurrence.Action action)
        {
            try
            {
                // Locks the view so no second action can start while this one is still running.
                this.ActionView.Locked = true;

                // A late cancel needs explicit confirmation. If the user declines, the action view
                // is unlocked and redrawn with the unchanged occurrence, and no server call is
                // made.
                if(action == Member.Base.Api.Models.Serialize.Occurrence.Action.LateCancel)
                {
                    var confirmed = await this.DisplayAlert(
                        this.Localization.OccurrencePage.Warning,
                        this.Localization.SchedulePage.LateCancelWarning,
                        this.Localization.SettingsEditBillingAddressPage.Ok,
                        this.Localization.OccurrencePage.Cancel
                    );
                    if(!confirmed)
                    {
                        this.ActionView.Locked = false;
                        this.ActionView.UpdateView(occurrence);
                        return;
                    }
                }

                    if(action == Member.Base.Api.Models.Serialize.Occurrence.Action.Join)
                    {
                        // For occurrences with a room map, a Precheck action runs first. If it
                        // fails, its errors are shown and the join stops before the map opens.
                        if(this.Model.WithRoomMap)
                        {
                            var precheck = await new OccurrencesController().PerformActionAsync(occurrence, Member.Base.Api.Models.Serialize.Occurrence.Action.Precheck, Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current);
                            if(!precheck.Success)
                            {
                                await OccurrencesControllerHelpers.DisplayAlertForErrorsInOccurenceResult(this, precheck);
                                this.ActionView.Locked = false;
                                this.UpdateView();
                                return;
                            }

                            // When the room-map response has no occurrence, the join goes ahead
                            // without choosing a spot.
                            var roomMapResponse = await new OccurrencesController().RoomMapAsync(occurrence.Id, null);
                            if(roomMapResponse.Occurrence != null)
                            {
                                var roomMapPage = new Pages.Schedule.RoomMapPage() {
                                    Model = roomMapResponse.Occurrence,
                                    OccursAt = occurrence.OccursAt,
                                    ServiceTitle = occurrence.ServiceTitle,

                                    SpotSelectedAction = (spotId) =>
                                    {
                                        // Writes the chosen spot onto the same occurrence object
                                        // that is later passed to PerformActionAsync, so the join
                                        // request carries the selected spot.
                                        occurrence.RoomMapSpotId = spotId;
                                    }
                                };

                                await NavigationHelper.PushWithActionAsync(this.Navigation, roomMapPage);
                                roomMapPage.UpdateView();
                                // Blocks until the room-map page reports a result. A false result
                                // cancels the join and unlocks the view.
                                var roomMapReady = await roomMapPage.WaitForResult();
                                if(roomMapReady.Not())
                                {
                                    this.ActionView.Locked = false;
                                    this.UpdateView();
                                    return;
                                }
                            }
                        }
                    }
            
                    // Sends the requested action, or Join after a successful room-map selection,
                    // for the current linked client.
                    var occurrenceResponse = await new OccurrencesController().PerformActionAsync(occurrence, action, Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current);
                    if(!occurrenceResponse.Success)
                    {
                        // When the client lacks credits, the occurrence's service category is
                        // looked up among the member-app categories, so the user can be offered a
                        // way to buy credits.
                        if(occurrenceResponse.IsNotEnoughCreditsError)
                        {
                            var request = new Member.Base.Api.Models.ServiceCategories.Index.Request()
                            {
                                UnifiedFilters = new Member.Base.Api.Models.ServiceCategories.Index.Request.UnifiedFiltersHash()
                                {
                                    ShowInMemberApp = true
                                }
                            };

                            var response = await new ServiceCategoriesController().IndexAsync(request);

                            // If ServiceCategories is null or has no matching id, category is null
                            // and only the plain cannot-join alert is shown.
                            var category = response.ServiceCategories?.FirstOrDefault(x => x.Id == Model.ServiceCategoryId);
                            if(category != null)
                            {
                                var message = this.Localization.OccurrencePage.CantJoinMessage;
                                // Prefers the specific not-enough-credits text from the error
                                // dictionary. If a key is missing, the exception is swallowed and
                                // the generic CantJoinMessage is kept.
                                try {
                                    message = this.Localization.BookTimeslotPage.Errors["client_ids"][
                                    Member.Base.Api.Models.Serialize.Error.Index.TypeEnum.NotEnoughCredits];
                                } catch {}

                                var buyCreditsAnswer = await this.DisplayAlert(
                                    this.Localization.OccurrencePage.CantJoin,
                                    message,
                                    this.Localization.BookTimeslotPage.BuyButton,
                                    this.Localization.OccurrencePage.Ok);

                                // Opens the service packages page as the detail page. Its callback
                                // makes this occurrence's category current, so packages for that
                                // category are shown, and the method returns straight away.
                                if(buyCreditsAnswer)
                                {
                                    new DetailNavigationCommand<Member.Base.Pages.ServicePackage.ServicePackagesPage>(
                                        (page) => {
                                            Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current = category;
                                        })
                                    .Execute(null);
                                    return;
                                }
                            }
                            else
                            {
                                await this.DisplayAlert(
                                    this.Localization.OccurrencePage.CantJoin,
                                    this.Localization.OccurrencePage.CantJoinMessage,
                                    this.Localization.OccurrencePage.Ok);
                            }
                        }
                        else if(occurrenceResponse.Result.AttendeesCountViolated)
                        {
                            // When the group is full, the client is put on the waiting list, using
                            // the occurrence returned by the failed join. The waiting-list message
                            // appears only if the Wait succeeds and the result reports IsWaiting.
                            occurrenceResponse = await new OccurrencesController().PerformActionAsync(occurrenceResponse.Result, Member.Base.Api.Models.Serialize.Occurrence.Action.Wait, Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current);
                            if(occurrenceResponse.Success && occurrenceResponse.Result.IsWaiting) {
                                var limit = occurrenceResponse.Result.ServiceGroupSize;
                                // For example, with a group size of 10 and waiting-list position
                                // 3, the message shows a limit of 10 and a count of 13.
                                var count = occurrenceResponse.Result.ServiceGroupSize + occurrenceResponse.Result.PositionOnWaitingList;
                                var message = String.Format(
                                    this.Localization.OccurrencePage.NumberInWaitingListMessage,
                                    limit, count);

                                await this.DisplayAlert(
                                    this.Localization.OccurrencePage.AddedToWaitList,
                                    message,
                                    this.Localization.OccurrencePage.Ok
                                );
                            }
                        }
                        else
                        {
                            // Any other failure shows the errors carried in the server result.
                            await OccurrencesControllerHelpers.DisplayAlertForErrorsInOccurenceResult(this, occurrenceResponse);
                        }
                    }
                    else
                    {
                        // On success, server warnings are shown. A successful Join or Wait is also
                        // reported to RateMe as a booking event.
                        await OccurrencesControllerHelpers.DisplayWarningsForOccurenceResult(this, occurrenceResponse);
                        
                        if(action == Member.Base.Api.Models.Serialize.Occurrence.Action.Join || action == Member.Base.Api.Models.Serialize.Occurrence.Action.Wait)
                        {
                            await Resolver.Resolve<RateMe>().EventSuccessfullBooking();
                        }
                    }

                // Reached after the success, failure and waiting-list branches to unlock the
                // buttons and redraw the page.
                this.ActionView.Locked = false;
                this.UpdateView();
            }
            catch(Exception e)
            {
                // The exception is logged before the user sees the generic error alert.
                Resolver.Resolve<ILoggingServiceProvider>().Error(e.Message, e);
                this.ActionView.Locked = false;
                this.UpdateView();
                await this.DisplayAlert(
                    this.Localization.OccurrencePage.Warning,
                    this.Localization.OccurrencePage.UnknownErrorMessage,
                    this.Localization.OccurrencePage.Ok);
            }
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Uses a null-conditional call, so a page whose controls were never set up can still
            // disappear without error.
            this.ActionView?.Dispose();
        }

        /// <summary>
        /// Redraws the page for a newly selected booking client, like the toolbar callback in
        /// SetupLayout.
        /// </summary>
        void OnBookingClientChanged(Member.Base.Api.Models.Serialize.Client.Index client)
        {
            this.UpdateView();
        }
    }
}
