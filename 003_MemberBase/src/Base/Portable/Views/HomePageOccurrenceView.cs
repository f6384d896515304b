/*
 * Shows a home-page card for the current user's next scheduled occurrence, fetched as a single
 * item from the 180 days starting now. The card has four stacked layouts: a spinner while loading,
 * the occurrence with a swipe-revealed action view, a tappable "no booking" prompt, and a tappable
 * failure message. SetupView must run first, because it stores the parent page and builds the
 * layouts that LoadNextOccurrence toggles. LoadNextOccurrence shows the spinner, queries
 * OccurrencesController, then reveals one result layout. Actions chosen in the swipe view reach
 * PerformAction, which confirms a late cancel if needed, submits the action, reports failures in
 * alerts and reloads the card.
 */
using System.Linq;
using System.Threading.Tasks;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Models.Occurrences.Index;
using Member.Base.Api.Models.Serialize.Occurrence;
using Member.Base.Extensions;
using Member.Base.Services;
using Member.Base.Commands;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Utils;
using NodaTime;
using Xamarin.Forms;
using App.Platform.Providers;
using App.Platform.Forms;

namespace Member.Base.Views
{
    [Provides(typeof(HomePageOccurrenceView))]
    public class HomePageOccurrenceView : StackLayout
    {
        /// <summary>
        /// The occurrence on display. It is null while loading or when nothing is found, and the
        /// swipe callbacks read it when they fire, not when they are created.
        /// </summary>
        protected Index NextOccurrence;
        protected Label DateLabel;
        protected Label ServiceLabel;
        protected Label LocationLabel;
        protected Label TitleLabel;
        /// <summary>
        /// Shared action view that is refreshed with the current occurrence each time the swipe
        /// view asks for its actions. Its ActionRequested event drives PerformAction.
        /// </summary>
        protected Schedule.ActionView<Index> ActionView;
        /// <summary>
        /// Page used to show alerts, and whose RelativeLayout content is re-laid out after a load.
        /// It is set by SetupView, so PerformAction and LoadNextOccurrence need SetupView to have
        /// run.
        /// </summary>
        protected ContentPage parentPage;
        protected readonly Localization _localization;

        protected SwipeToView NextOccurrenceLayout { get; set; }
        protected StackLayout NoNextOccurrenceLayout { get; set; }
        protected StackLayout LoadingOccurrenceLayout { get; set; }
        protected StackLayout FailedToLoadLayout { get; set; }

        public System.Action ClickHereToMakeBookingAction { get; set; }

        public Label WaitListPositionLabel { get; set; }

        public HomePageOccurrenceView()
        {
            _localization = Resolver.Resolve<Localization>();
            ActionView = new Schedule.ActionView<Index>(false);
            // Hidden until a loaded occurrence has IsWaiting set.
            WaitListPositionLabel = new Label { StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewLabelWaitListPosition" }, IsVisible = false };
            DateLabel = new Label { StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewLabelDate" } };
            ServiceLabel = new Label { StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewLabelService" } };
            LocationLabel = new Label { StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewLabelLocation" } };
        }
        
        /// <summary>
        /// Builds and adds the four state layouts in a fixed child order. It must run before
        /// LoadNextOccurrence. With a non-empty title, a title label is added at the top of the
        /// card content.
        /// </summary>
        public virtual void SetupView(ContentPage parentPage, string title = null)
        {
            this.parentPage = parentPage;

            // Sets the action view to a fixed 90 by 90 square.
            ActionView.HeightRequest = ActionView.WidthRequest = 90;
            var actionsContentView = new StackLayout()
            {
                StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewStackLayout" },
                Children = {
                    WaitListPositionLabel,
                    DateLabel,
                    ServiceLabel,
                    LocationLabel
                }
            };

            if(!string.IsNullOrEmpty(title))
            {
                TitleLabel = new Label{ StyleClass = new[]{ "HomePageOccurrenceViewSwipeToViewLabelTitle" }, Text = title };
                // Index 0 places the title above the wait-list, date, service and location labels.
                actionsContentView.Children.Insert(0, TitleLabel);
            }

            NextOccurrenceLayout = new SwipeToView(actionsContentView)
            {
                IsVisible = false,
                StyleClass = new[] { "HomePageOccurrenceViewSwipeToView" },
                ActionViewTapped = () => new PushNavigationCommand<Pages.Schedule.OccurrencePage>(Navigation, page => page.ModelId = NextOccurrence.Id).Execute(null),
                GetActionsView = () => {
                    // Before any occurrence is loaded, or when none was found, the swipe shows an
                    // empty view instead of actions.
                    if (NextOccurrence == null)
                    {
                        return new ContentView();
                    }
                    ActionView.UpdateView(NextOccurrence);
                    return ActionView;
                }
            };
            ActionView.ActionRequested += PerformAction;

            NoNextOccurrenceLayout = new StackLayout
            {
                IsVisible = false,
                StyleClass = new[] { "HomePageOccurrenceViewOccurrence" },
                Children = {
                    new Label { StyleClass = new[] { "HomePageOccurrenceViewOccurrenceLabelHeader" }, Text = _localization.OccurrencePage.NoFutureBooking },
                    new Label { StyleClass = new[] { "HomePageOccurrenceViewOccurrenceLabel" }, Text = _localization.OccurrencePage.ClickToBook }
                }
            };

            // Tapping the empty state hands off to the page through ClickHereToMakeBookingAction.
            // Nothing happens if the page has not set it.
            var emptyLayoutTapGestureRecognizer = new TapGestureRecognizer();
            emptyLayoutTapGestureRecognizer.Tapped += (object sender, System.EventArgs e) =>
            {
                ClickHereToMakeBookingAction?.Invoke();
            };
            NoNextOccurrenceLayout.GestureRecognizers.Add(emptyLayoutTapGestureRecognizer);

            // The loading and failed layouts both start visible. They stay that way until the
            // first LoadNextOccurrence call hides every layout except the spinner.
            LoadingOccurrenceLayout = new StackLayout
            {
                IsVisible = true,
                StyleClass = new[] { "HomePageOccurrenceViewOccurrence" },
                Children = {
                    new ActivityIndicator{ IsRunning = true, Color = Color.White },
                }
            };

            FailedToLoadLayout = new StackLayout
            {
                IsVisible = true,
                StyleClass = new[] { "HomePageOccurrenceViewOccurrence" },
                Children = {
                    new Label { StyleClass = new[]{ "HomePageOccurrenceViewOccurrenceLabel" }, Text = _localization.OccurrencePage.FailedToLoad }
                }
            };
            // Tapping the failure message retries the whole load.
            FailedToLoadLayout.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () => await LoadNextOccurrence())
            });

            Children.Add(NextOccurrenceLayout);
            Children.Add(NoNextOccurrenceLayout);
            Children.Add(LoadingOccurrenceLayout);
            Children.Add(FailedToLoadLayout);
        }

        /// <summary>
        /// Event handler for the action view, so it is async void and catches everything itself.
        /// The log string collects step markers that are sent with the error, showing how far the
        /// method got.
        /// </summary>
        protected async void PerformAction(Index occurrence, Action action)
        {
            string log = string.Empty;

            try
            {
                log += "::1";

                // The action view stays locked while the action runs and is unlocked on every exit
                // path: a declined confirmation, normal completion, or an exception.
                ActionView.Locked = true;
                NextOccurrenceLayout.DismissActionView();

                if (action == Action.LateCancel)
                {
                    log += "::2";

                    // DisplayAlert returns true for the accept (Ok) button. Cancel restores the
                    // action view for the same occurrence and stops without calling the server.
                    if (!await parentPage.DisplayAlert(
                                                       _localization.OccurrencePage.Warning,
                                                       Resolver.Resolve<Localization>().SchedulePage.LateCancelWarning,
                                                       _localization.OccurrencePage.Ok,
                                                       _localization.OccurrencePage.Cancel
                    ))
                    {
                        log += "::3";

                        ActionView.Locked = false;
                        ActionView.UpdateView(occurrence);

                        log += "::4";

                        return;
                    }
                }

                log += "::5";

                // The action is submitted on behalf of the currently selected linked client from
                // runtime settings.
                var result = await new OccurrencesController().PerformActionAsync(occurrence, action, Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current);

                log += "::6";

                if (!result.Success)
                {
                    // This check stands apart from the else-if chain below. A schedule violation
                    // alert can therefore be followed by one credits or attendee-count alert,
                    // while the chain shows at most one of its three.
                    if (result.Result.ScheduleViolated)
                    {
                        await parentPage.DisplayAlert(
                                                      _localization.OccurrencePage.BookingFailed,
                                                      _localization.OccurrencePage.ScheduleViolatedMessage,
                                                      _localization.OccurrencePage.Ok
                                                     );
                    }

                    if (result.Result.CreditsViolated)
                    {
                        await parentPage.DisplayAlert(
                                                      _localization.OccurrencePage.CantJoin,
                                                      _localization.OccurrencePage.CreditsViolatedMessage,
                                                      _localization.OccurrencePage.Ok
                                                     );
                    }
                    else if (result.Result.CreditsCannotUsed)
                    {
                        await parentPage.DisplayAlert(
                                                     _localization.OccurrencePage.CantJoin,
                                                     _localization.OccurrencePage.CreditsCannotUsedMessage,
                                                     _localization.OccurrencePage.Ok
                                                    );
                    }
                    else if (result.Result.AttendeesCountViolated)
                    {
                        await parentPage.DisplayAlert(
                                                     _localization.OccurrencePage.AttendeesCountViolatedHeader,
                                                     _localization.OccurrencePage.AttendeesCountViolatedMessage,
                                                     _localization.OccurrencePage.Ok
                                                    );
                    }
                }

                // The card is reloaded after both success and failure, so it reflects the server's
                // current state either way.
                ActionView.Locked = false;
                await LoadNextOccurrence();

                log += "::7";
            }
            catch (System.Exception e)
            {
                // On an exception the card is not reloaded. The action view is only reset to the
                // occurrence it started with.
                Resolver.Resolve<ILoggingServiceProvider>().Error(e.Message, e, log);
                ActionView.Locked = false;
                ActionView.UpdateView(occurrence);
                await parentPage.DisplayAlert(
                                              _localization.OccurrencePage.Warning,
                                              _localization.OccurrencePage.UnknownErrorMessage,
                                              _localization.OccurrencePage.Ok
                                             );
            }
        }

        /// <summary>
        /// Hides every layout except the spinner and clears NextOccurrence. It then asks for the
        /// first occurrence (Start 0, Count 1) for the current user. The loaded layout shows when
        /// one is returned, the empty layout when the list is empty, and the failure layout when
        /// the list is null. There is no try/catch here, so an exception from IndexAsync propagates
        /// to the caller with the spinner still showing.
        /// </summary>
        public virtual async Task LoadNextOccurrence()
        {
            NoNextOccurrenceLayout.IsVisible = false;
            NextOccurrenceLayout.IsVisible = false;
            FailedToLoadLayout.IsVisible = false;
            LoadingOccurrenceLayout.IsVisible = true;

            NextOccurrence = null;

            // With no signed-in user, clientId is null and is passed as null in both filter
            // fields.
            var clientId = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser?.Id;

            var response = await new OccurrencesController().IndexAsync(
                request: new Api.Models.Occurrences.Index.Request
                {
                    Limit = new Api.Models.Occurrences.Index.Request.LimitHash
                    {
                        Count = 1,
                        Start = 0
                    },
                    UnifiedFilters = new Api.Models.Occurrences.Index.Request.UnifiedFiltersHash
                    {
                        ClientId = clientId,
                        Since = Resolver.Resolve<Clock>().Now,
                        Till = Resolver.Resolve<Clock>().Now.Plus(Duration.FromHours(24) * 180),
                        VisibleOnSchedule = true
                    },
                    ClientId = clientId
                }
            );

            if (response.Occurrences != null)
            {
                NextOccurrence = response.Occurrences.FirstOrDefault();

                if (NextOccurrence != null)
                {
                    DateLabel.Text = NextOccurrence.OccursAt.ToLocal().ToString("dddd, dd MM yyyy, HH:mm", _localization.Culture);
                    ServiceLabel.Text = NextOccurrence.ServiceTitle;
                    // Shows the sub-location only when it differs from the location. For example,
                    // "Main" with "Studio 2" gives "Main (Studio 2)", while "Main" with "Main"
                    // gives "Main".
                    LocationLabel.Text = (NextOccurrence.LocationName == NextOccurrence.SubLocationName ? NextOccurrence.LocationName : $"{NextOccurrence.LocationName} ({NextOccurrence.SubLocationName})");

                    NextOccurrenceLayout.IsVisible = true;

                    if (NextOccurrence.IsWaiting)
                    {
                        WaitListPositionLabel.IsVisible = true;
                        // A waiting-list entry replaces the optional title label with the position
                        // text.
                        if (TitleLabel != null) TitleLabel.IsVisible = false;
                        WaitListPositionLabel.Text = $"{NextOccurrence.PositionOnWaitingList} on Wait List";
                    }
                    else
                    {
                        WaitListPositionLabel.IsVisible = false;
                    }

                }
                else
                {
                    NoNextOccurrenceLayout.IsVisible = true;
                }
            }
            else
            {
                FailedToLoadLayout.IsVisible = true;
            }

            LoadingOccurrenceLayout.IsVisible = false;

            // Changing which layout is visible changes the card's size, so a RelativeLayout parent
            // is forced to lay out again.
            if (parentPage.Content is RelativeLayout relativeLayout)
                relativeLayout.ForceLayout();
        }
    }
}
