/*
 * Base schedule page that shows one week of occurrences as a list grouped by local day. It has a
 * period bar on top and a filter toolbar at the bottom, and it runs join, cancel and wait actions
 * on single occurrences. Each fetch combines the selected week with the page's service, trainer
 * and activity category filters and the runtime settings for service category, location and linked
 * client. Week changes and filter changes call Reload, and LoadPageAsync rebuilds the list through
 * UpdateTableViewFromTaskResult. LoadWithParams can preset the filters from a parameter
 * dictionary. While it runs, _isReady is false so LoadPageAsync skips fetching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.ViewModels;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Users;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Extensions;
using Member.Base.Headers;
using Member.Base.Headers.GroupingCollections;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Pages.Trainers;
using Member.Base.Services;
using Member.Base.Views;
using Member.Base.Views.BottomToolbars;
using Member.Base.Views.Schedule;
using NodaTime;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ListView = App.Platform.Forms.Controls.ListView;
using StatusCode = App.Platform.Api.StatusCode;
using Section = Member.Base.Api.Models.Serialize.MobileApplicationSection.Section;
using OccurrenceIndex = Member.Base.Api.Models.Serialize.Occurrence.Index;
using OccurrenceAction = Member.Base.Api.Models.Serialize.Occurrence.Action;
using ServiceIndex = Member.Base.Api.Models.Serialize.Service.Index;
using ActivityCategoryIndex = Member.Base.Api.Models.Serialize.ActivityCategory.Index;
using TrainerIndex = Member.Base.Api.Models.Serialize.Trainer.Index;
using ClientIndex = Member.Base.Api.Models.Serialize.Client.Index;
using ServiceCategoryIndex = Member.Base.Api.Models.Serialize.ServiceCategory.Index;
using ErrorIndex = Member.Base.Api.Models.Serialize.Error.Index;
using OccurrencesRequest = Member.Base.Api.Models.Occurrences.Index.Request;
using ServiceCategoriesRequest = Member.Base.Api.Models.ServiceCategories.Index.Request;
using TrainersRequest = Member.Base.Api.Models.Trainers.Index.Request;
using ActivityCategoriesRequest = Member.Base.Api.Models.ActivityCategories.Index.Request;

namespace Member.Base.Pages.Schedule
{
    public abstract partial class BaseSchedulePage : AsyncStarredListViewPage<OccurrenceCell>
    {
        /// <summary>
        /// Set after the first OnAppearing, so only later appearances call UpdateView.
        /// </summary>
        protected bool _isInited;
        /// <summary>
        /// Wrapper around the ListView. StackLayoutOnSizeChanged leaves it out of the height sum so
        /// the list gets the remaining height.
        /// </summary>
        protected StackLayout ListViewLayout;
        /// <summary>
        /// Created in SetupTopBar. Its CurrentDate is the first day of the requested week, and
        /// PrepareRequestMessageAsync and LoadWithParams read it.
        /// </summary>
        protected PeriodView PeriodView { get; set; }
        /// <summary>
        /// Optional filters: a null value sends a null id in the request, which leaves that filter
        /// unset.
        /// </summary>
        public ServiceIndex Service { get; set; }
        public ActivityCategoryIndex ActivityCategory { get; set; }
        public TrainerIndex Trainer { get; set; }

        /// <summary>
        /// Built lazily by BottomBarFilters; maps each bar filter flag to the action that adds its
        /// entry to a RollersBottomToolbar.
        /// </summary>
        private Dictionary<RollersBottomToolbar.BarFilters, Action<RollersBottomToolbar>> _bottomBarFilters;

        /// <summary>
        /// Filled on first access. The trainer and activity category entries push a filter page
        /// whose Callback writes the picked value into Trainer or ActivityCategory, and they give
        /// the bar a getter so it can show the current value.
        /// </summary>
        private Dictionary<RollersBottomToolbar.BarFilters, Action<RollersBottomToolbar>> BottomBarFilters => _bottomBarFilters ?? (_bottomBarFilters = new Dictionary<RollersBottomToolbar.BarFilters, Action<RollersBottomToolbar>>
        {
            {
                RollersBottomToolbar.BarFilters.Locations,
                ApplyLocationsFilter
            },
            {
                RollersBottomToolbar.BarFilters.Trainers,
                bar =>
                {
                    bar.WithTrainers(new PushNavigationCommand<TrainerFilterPage>(Navigation, page =>
                    {
                        page.Callback = trainer => Trainer = trainer;
                    }),
                        () => Trainer);
                }
            },
            {

                RollersBottomToolbar.BarFilters.ActivityCategories,
                bar =>
                {
                    bar.WithActivityCategories(new PushNavigationCommand<ActivityCategoriesFilterPage>(Navigation, page =>
                    {
                        page.Callback = category => ActivityCategory = category;
                    }),
                        () => ActivityCategory);
                }
            },
            {
                RollersBottomToolbar.BarFilters.LinkedClients,
                ApplyLinkedClientsFilter
            }
        });


        /// <summary>
        /// Cleared while LoadWithParams applies its filters, so LoadPageAsync does not fetch with a
        /// half-applied set.
        /// </summary>
        private bool _isReady = true;

        protected WeekSelector WeekSelector = new WeekSelector();

        /// <summary>
        /// Items source of the list: one Day group per local date, refreshed in
        /// UpdateTableViewFromTaskResult.
        /// </summary>
        protected ObservableCollection<Day<ElementViewModel>> CurrentItems = new ObservableCollection<Day<ElementViewModel>>();

        /// <summary>
        /// One shared action view for all rows; ActionViewForModel refills it for whichever
        /// occurrence is asked for.
        /// </summary>
        protected ActionView<OccurrenceIndex> OccurrenceActionView = new ActionView<OccurrenceIndex>(false);


        protected override void SetupUI()
        {
            base.SetupUI();
            // Runs after the base setup so subclasses can load their own defaults before the list
            // is built.
            LoadScheduleDefaults();
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            ToolbarLocationsButton = GetToolbarLocationsButton(false);

            // In progressive mode the locations button is dropped and an empty rollers toolbar is
            // used; TryApplyProgressiveBottomFilters adds its entries later.
            if (UIConfig.IsProgressiveBottomBar)
            {
                ToolbarLocationsButton = null;
                BottomToolbar = new RollersBottomToolbar();
            }
            else
            {
                BottomToolbar = SetupBottomBar();
            }
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            ClassId = "SchedulePage";

            // Children are stacked top bar, list, bottom toolbar, so BottomToolbar must already be
            // set by SetupControls.
            var stackLayout = new StackLayout { Spacing = 0 };
            stackLayout.Children.Add(SetupTopBar());
            stackLayout.Children.Add(SetupListView());
            stackLayout.Children.Add(BottomToolbar);

            Content = stackLayout;

            // Every size change recomputes the list height from the other children.
            SizeChanged += StackLayoutOnSizeChanged;
        }

        private void StackLayoutOnSizeChanged(object sender, EventArgs e)
        {
            if (Content is Layout<View> stackLayout)
            {
                // Adds the heights of every child except the list wrapper. With a page height of
                // 800, a period bar of 60 and a toolbar of 50, the list gets 690.
                var childrenMinimumSize = stackLayout.Children.Sum(x => x != ListViewLayout ? x.Height : 0);
                ListView.HeightRequest = stackLayout.Height - childrenMinimumSize;
            }
        }

        /// <summary>
        /// Empty hook for subclasses, called from SetupUI.
        /// </summary>
        protected virtual void LoadScheduleDefaults()
        {
        }

        protected virtual ServiceCategoryAndLinkedClientsBottomToolbar SetupBottomBar()
        {
            // Non-progressive toolbar: a linked client change only reloads, and a service category
            // change also updates the title.
            return new ServiceCategoryAndLinkedClientsBottomToolbar(Section.Timetable)
            {
                OnBookingClientChanged = SwitchScheduleToLinkedClient,
                OnServiceCategoryChanged = SwitchScheduleToServiceCategory
            };
        }

        protected virtual View SetupTopBar()
        {
            PeriodView = new PeriodView();
            // Both a week change and a Today tap reload the list for the new
            // PeriodView.CurrentDate.
            PeriodView.CurrentWeekChanged += (sender, args) => Reload();
            PeriodView.TodayClicked += (sender) => Reload();

            return PeriodView;
        }

        protected View SetupListView()
        {
            // Grouped list of OccurrenceCell rows with 25-point day headers, bound to
            // CurrentItems.
            ListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                GroupHeaderHeight = 25,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(() => new OccurrenceCell()),
                ItemsSource = CurrentItems,
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                GroupHeaderTemplate = new DataTemplate(() => new TextHeader { Height = 25 }),
                GroupShortNameBinding = UIConfig.IsGroupShortNameBindingEnabled
                    ? new Binding("GroupShortNameBinding")
                    : null
            };

            ListView.ActionViewTapped += (object model) =>
            {
                // Rows hold view models, so the occurrence is unwrapped before its Id is passed to
                // OccurrencePage.
                model = ViewModelHelper.GetModel(model);
                new PushNavigationCommand<OccurrencePage>(Navigation, page =>
                {
                    page.ModelId = (model as OccurrenceIndex).Id;
                }).Execute(null);
            };

            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ListView.SetIsFastScrollEnabled(
                ListView.On<Xamarin.Forms.PlatformConfiguration.Android>(), true);
            // Subscribed once here, because the same action view instance serves every row.
            OccurrenceActionView.ActionRequested += OnOccurrenceAction;

            ListView.ActionViewForModel = model =>
            {
                model = ViewModelHelper.GetModel(model);
                // Refills the shared view with this row's occurrence and returns that same
                // instance.
                OccurrenceActionView.UpdateView(model as OccurrenceIndex);
                return OccurrenceActionView;
            };

            NothingToShowView.Label.Text = Localization.SchedulePage.NoOccurrencesText;

            ListViewLayout = new StackLayout
            {
                StyleClass = new[] { "StackLayoutSchedule" },
                StyleId = "Schedule",
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    ListView
                }
            };

            return ListViewLayout;
        }

        protected bool IsDestructiveAction(OccurrenceAction action)
        {
            // These actions remove the member from an occurrence. On success they are passed on as
            // the cancelled flag of UpdateScheduleOccurrence.
            return action == OccurrenceAction.Cancel ||
                   action == OccurrenceAction.Decline ||
                   action == OccurrenceAction.LateCancel ||
                   action == OccurrenceAction.Leave;
        }

        protected async void OnOccurrenceAction(OccurrenceIndex occurrence, OccurrenceAction action)
        {
            // Locked while the action request is running so the view does not start another one.
            OccurrenceActionView.Locked = true;

            if (action == OccurrenceAction.LateCancel)
            {
                // Only a late cancel asks for confirmation. If the user declines, the view is
                // unlocked, redrawn with the unchanged occurrence, and nothing is sent.
                if (!await DisplayAlert(Localization.SchedulePage.Warning, Localization.SchedulePage.LateCancelWarning,
                    Localization.SchedulePage.Ok, Localization.SchedulePage.Cancel))
                {
                    OccurrenceActionView.Locked = false;
                    OccurrenceActionView.UpdateView(occurrence);
                    return;
                }
            }

            // The action is performed for the linked client currently selected in runtime
            // settings.
            var result = await new OccurrencesController().PerformActionAsync(occurrence, action, Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current);
            // The occurrence is read again to get its service category, which the
            // not-enough-credits branch needs.
            var showOccurrence = await new OccurrencesController().ShowAsync(occurrence.Id);
            var serviceCategoryId = showOccurrence.Occurrence?.ServiceCategoryId;

            if (!result.Success)
            {
                if (result.IsNotEnoughCreditsError)
                {
                    // Loads the service categories shown in the member app, then looks for the
                    // category of this occurrence.
                    var response = await new ServiceCategoriesController().IndexAsync(new ServiceCategoriesRequest
                    {
                        UnifiedFilters = new ServiceCategoriesRequest.UnifiedFiltersHash
                        {
                            ShowInMemberApp = true
                        }
                    });
                    var category = response.ServiceCategories?.FirstOrDefault(x => x.Id == serviceCategoryId);
                    if (category != null)
                    {
                        var message = Localization.OccurrencePage.CantJoinMessage;

                        try
                        {
                            // Tries to use the more specific not-enough-credits text from the
                            // localized error table. If the lookup throws, the generic cant-join
                            // message stays.
                            message = Localization.BookTimeslotPage.Errors["client_ids"][ErrorIndex.TypeEnum.NotEnoughCredits];
                        }
                        catch (Exception)
                        {
                            // ignored
                        }

                        if (await DisplayAlert(Localization.SchedulePage.CantJoinTitle, message, Localization.BookTimeslotPage.BuyButton,
                            Localization.OccurrencePage.Ok))
                        {
                            // Choosing buy opens the service packages page with the occurrence's
                            // category as current and returns without refreshing the schedule.
                            new DetailNavigationCommand<ServicePackagesPage>(page =>
                            {
                                Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current = category;
                            })?.Execute(null);
                            return;
                        }
                    }
                    else
                    {
                        await DisplayAlert(Localization.SchedulePage.CantJoinTitle,
                            Localization.OccurrencePage.CantJoinMessage, Localization.OccurrencePage.Ok);
                    }
                }
                else if (result.Result.AttendeesCountViolated)
                {
                    // When the occurrence is full, the same client is retried as Wait on the
                    // returned occurrence. If that retry fails, no message is shown.
                    action = OccurrenceAction.Wait;
                    result = await new OccurrencesController().PerformActionAsync(result.Result, action, Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current);
                    if (result.Success && result.Result.IsWaiting)
                    {
                        long serviceGroupSize = result.Result.ServiceGroupSize;
                        // The second number is the sum of both values: with a group size of 10 and
                        // a waiting list position of 3, the message shows 10 and 13.
                        long positionOnWaitingList = result.Result.ServiceGroupSize + result.Result.PositionOnWaitingList;
                        var message = string.Format(Localization.OccurrencePage.NumberInWaitingListMessage, serviceGroupSize, positionOnWaitingList);
                        await DisplayAlert(Localization.OccurrencePage.AddedToWaitList, message, Localization.OccurrencePage.Ok);
                    }
                }
                else
                {
                    // Any other failure is reported by the shared helper from the result's errors.
                    await OccurrencesControllerHelpers.DisplayAlertForErrorsInOccurenceResult(this, result);
                }
            }
            else
            {
                // A successful action still shows any warnings the result carries.
                await OccurrencesControllerHelpers.DisplayWarningsForOccurenceResult(this, result);

                // Only join and wait count as a booking for the rate prompt. The action may have
                // been switched to Wait by the full-occurrence branch.
                if (action == OccurrenceAction.Join || action == OccurrenceAction.Wait)
                {
                    await Resolver.Resolve<RateMe>().EventSuccessfullBooking();
                }
            }

            OccurrenceActionView.Locked = false;

            // The cancelled flag is true only when the final action succeeded and is destructive.
            // A retried Wait therefore passes false.
            await UpdateScheduleOccurrence(occurrence, result.Success && IsDestructiveAction(action));
        }

        protected async void ShowScheduleTypesPopup()
        {
            // Two-entry menu that swaps the detail page between the member's own schedule and the
            // club schedule.
            var subMenu = new Submenu
            {
                Entries =
                {
                    new Submenu.SubmenuItem
                    {
                        Title = Resolver.Resolve<Localization>().SchedulePage.MyScheduleTitle,
                        Command = new DetailNavigationCommand<MySchedulePage>(),
                    },
                    new Submenu.SubmenuItem
                    {
                        Title = Resolver.Resolve<Localization>().SchedulePage.ClubScheduleTitle,
                        Command = new DetailNavigationCommand<ClubSchedulePage>(),
                    }
                }
            };
            await subMenu.ShowAsync();
        }


        /// <summary>
        /// The client argument is not used here; the new linked client is read from runtime
        /// settings when the request is prepared.
        /// </summary>
        protected virtual void SwitchScheduleToLinkedClient(ClientIndex client)
        {
            Reload();
        }

        protected virtual void SwitchScheduleToServiceCategory()
        {
            // Title is the name of the current service category, or null when none is selected.
            Title = Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.NameInMemberApp;

            Reload();
        }

        /// <summary>
        /// Request window runs from midnight of PeriodView.CurrentDate to midnight one week later,
        /// with the start moved up to today if it is earlier. For a week starting Monday viewed on
        /// Wednesday, Since is Wednesday midnight and Till is next Monday midnight.
        /// </summary>
        protected virtual Task<OccurrencesRequest> PrepareRequestMessageAsync()
        {
            var currentDate = PeriodView.CurrentDate;
            var dtUTCStart = currentDate.AtMidnight().ToUtc().ToInstant();

            currentDate = PeriodView.CurrentDate;
            currentDate = currentDate.PlusWeeks(1);
            var dtUTCEnd = currentDate.AtMidnight().ToUtc().ToInstant();

            if (dtUTCStart < Resolver.Resolve<Clock>().Today.AtMidnight().ToUtc().ToInstant())
            {
                currentDate = Resolver.Resolve<Clock>().Today;
                dtUTCStart = currentDate.AtMidnight().ToUtc().ToInstant();
            }

            // Unset page filters send null ids. The client id comes from the current linked
            // client, so that value must be set before a fetch.
            var request = new OccurrencesRequest
            {
                UnifiedFilters = new OccurrencesRequest.UnifiedFiltersHash
                {
                    Since = dtUTCStart,
                    Till = dtUTCEnd,
                    ServiceId = Service?.Id,
                    TrainerId = Trainer?.Id,
                    ActivityCategoryId = ActivityCategory?.Id,
                    Starred = ShowStarred,
                    VisibleOnSchedule = true,
                    ServiceCategoryId = Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.Id
                },
                ClientId = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current.Id,
            };

            // Locations are filtered only when a real location is selected instead of the
            // NullLocation placeholder.
            if (Resolver.Resolve<IRuntimeSettingsService>().Locations.Current != Resolver.Resolve<IRuntimeSettingsService>().Locations.NullLocation)
            {
                request.UnifiedFilters.LocationId = new[] { Resolver.Resolve<IRuntimeSettingsService>().Locations.Current.Id };
            }

            return Task.FromResult(request);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The first appearance only marks the page as initialised. Later ones refresh through
            // UpdateView, and the linked client title is refreshed every time.
            if (_isInited)
            {
                UpdateView();
            }

            _isInited = true;

            (BottomToolbar as LinkedClientsBottomToolbar)?.UpdateTitleLabelText();
        }

        /// <summary>
        /// Default ignores both arguments and refetches the whole list; subclasses can override to
        /// update it differently.
        /// </summary>
        protected virtual async Task UpdateScheduleOccurrence(OccurrenceIndex occurrence, bool cancelled)
        {
            await UpdateTableViewFromTaskResult();
        }

        /// <summary>
        /// Skipped while LoadWithParams is still applying filters; that method reloads itself when
        /// it finishes.
        /// </summary>
        protected override async Task LoadPageAsync()
        {
            if (_isReady)
            {
                await UpdateTableViewFromTaskResult();
            }
        }

        /// <summary>
        /// Default keeps the nothing-to-show label hidden when a fetch returns no occurrences.
        /// </summary>
        protected virtual bool ShouldShowNoOccurrencesLabel()
        {
            return false;
        }

        /// <summary>
        /// A filtered response, when given, is used instead of calling the server, though the
        /// request is still prepared first.
        /// </summary>
        protected async Task UpdateTableViewFromTaskResult(Member.Base.Api.Models.Occurrences.Index.Response filtered = null)
        {
            try
            {
                var requestMessage = await PrepareRequestMessageAsync();

                var response = filtered ?? await new OccurrencesController().IndexAsync(requestMessage);

                if (response.Occurrences?.Count > 0)
                {
                    nothingToShow = false;
                    // Occurrences are sorted by a text key of start time then id, and grouped by
                    // local calendar date into Day groups. The query is deferred and runs when
                    // ToList is called on the main thread.
                    var listViewItemsSource = response.Occurrences.Select(x => new ElementViewModel(x))
                        .OrderBy(o => $"{ViewModelHelper.GetModel<OccurrenceIndex>(o).OccursAt}.{ViewModelHelper.GetModel<OccurrenceIndex>(o)?.Id}")
                        .GroupBy(occurrence => ViewModelHelper.GetModel<OccurrenceIndex>(occurrence).OccursAt.ToLocal().Date)
                        .Select(grouping => new Day<ElementViewModel>(grouping.Key, grouping));

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // If no existing group has the date of the first new group, as when
                        // another week is shown, the items source is detached and reattached
                        // before the update. Otherwise the groups are updated in place.
                        if (CurrentItems.All(day => listViewItemsSource.FirstOrDefault()?.Date != day.Date))
                        {
                            ListView.ItemsSource = null;
                            ListView.ItemsSource = CurrentItems;
                            CurrentItems.UpdateCollection(listViewItemsSource.ToList());
                        }
                        else
                        {
                            CurrentItems.UpdateCollection(listViewItemsSource.ToList());
                        }
                    });
                }
                else
                {
                    // A null or empty result clears the list, and the subclass decides whether the
                    // empty label shows.
                    CurrentItems.Clear();
                    nothingToShow = ShouldShowNoOccurrencesLabel();
                }
            }

            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Fills a progressive rollers toolbar once. Each flag set in filters adds its entry from
        /// BottomBarFilters, then the bar is built. Returns false if the toolbar is not a rollers
        /// bar or already has entries.
        /// </summary>
        protected bool TryApplyProgressiveBottomFilters(RollersBottomToolbar.BarFilters filters)
        {
            if (BottomToolbar is RollersBottomToolbar toolbar && !toolbar.HasEntries)
            {
                BottomBarFilters.Where(pair => filters.HasFlag(pair.Key)).Select(pair => pair.Value).ForEach(action =>
                    action(toolbar));
                toolbar.Build();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Presets the page from parameters keyed like array query fields. An empty dictionary
        /// changes nothing.
        /// </summary>
        public async void LoadWithParams(Dictionary<string, string> parameters)
        {
            if (parameters.Count == 0)
            {
                return;
            }

            _isReady = false;

            parameters.TryGetValue("calendar_first_date", out string calendarFirstDate);
            parameters.TryGetValue("location_ids[]", out string location);

            // The service category is cleared first, so only one given in the parameters stays
            // selected.
            Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current = null;

            var locations = Resolver.Resolve<IRuntimeSettingsService>().Locations;
            // Location ids are matched as text. An unknown id keeps the current location.
            var locationIndex = locations.All?.FirstOrDefault(x => x.Id.ToString() == location);
            if (locationIndex != null)
            {
                locations.Current = locationIndex;
            }

            if (calendarFirstDate != null)
            {
                // The date must be exactly yyyy-MM-dd. It is read as UTC and converted to a local
                // date for the period bar.
                DateTime.TryParseExact(calendarFirstDate, "yyyy-MM-dd", Localization.Culture,
                    System.Globalization.DateTimeStyles.None, out var parsedCalendarDate);
                parsedCalendarDate = DateTime.SpecifyKind(parsedCalendarDate, DateTimeKind.Utc);
                var showFromDate = Instant.FromDateTimeUtc(parsedCalendarDate);
                PeriodView.CurrentDate = showFromDate.ToLocal().Date;
            }

            parameters.TryGetValue("service_category_ids[]", out string serviceCategoryId);
            if (!string.IsNullOrEmpty(serviceCategoryId))
            {
                long.TryParse(serviceCategoryId, out var id);
                // Only the Id is set on this category; the name is not filled in.
                Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current = new ServiceCategoryIndex
                { Id = id };
            }

            parameters.TryGetValue("trainer_ids[]", out string trainerId);
            if (!string.IsNullOrEmpty(trainerId))
            {
                long.TryParse(trainerId, out var id);

                // Trainers are looked up among enabled trainers at the current location and
                // category, so the location and category must be applied before this step. An
                // unknown id sets Trainer to null.
                var request = new TrainersRequest
                {
                    UnifiedFilters = new TrainersRequest.UnifiedFiltersHash
                    {
                        LocationIds = locations.Current.Id,
                        Disabled = false,
                        ServiceCategoryId = Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.Id
                    }
                };

                var getAllTrainersResponse = await new TrainersController().IndexAsync(request);
                // On a non-OK status, Trainer keeps its previous value.
                if (getAllTrainersResponse.StatusCode == StatusCode.OK)
                {
                    Trainer = getAllTrainersResponse.Trainers?.FirstOrDefault(x => x.Id == id);
                }
            }

            parameters.TryGetValue("service_ids[]", out string serviceId);
            if (!string.IsNullOrEmpty(serviceId))
            {
                long.TryParse(serviceId, out var id);
                // Only the Id is set, which is all the occurrences request reads from Service.
                Service = new ServiceIndex { Id = id };
            }

            parameters.TryGetValue("activity_categories_ids[]", out string activityCategoriesId);
            if (!string.IsNullOrEmpty(activityCategoriesId))
            {
                long.TryParse(activityCategoriesId, out var id);

                // Activity categories are fetched without filters and matched by id; an unknown id
                // sets ActivityCategory to null.
                var request = new ActivityCategoriesRequest
                {
                    UnifiedFilters = new ActivityCategoriesRequest.UnifiedFiltersHash()
                };

                var getActivityCategoriesResponse = await new ActivityCategoriesController().IndexAsync(request);
                if (getActivityCategoriesResponse.StatusCode == StatusCode.OK)
                {
                    ActivityCategory = getActivityCategoriesResponse.ActivityCategories?.FirstOrDefault(x => x.Id == id);
                }
            }

            // Fetching is allowed again, the toolbar is redrawn with the new values, and the list
            // reloads once with all filters applied.
            _isReady = true;
            BottomToolbar?.Update();
            Reload();
        }
    }
}
