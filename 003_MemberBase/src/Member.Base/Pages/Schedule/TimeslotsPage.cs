/*
 * Shows one week of bookable time slots, grouped by local day, for either a trainer activity or a
 * service. A PeriodView inserted above the list picks the week, and its week-change and today
 * events call UpdateView. LoadPageAsync fetches that week's slots from AppointmentsController.
 * Trainer-activity slots are shown as returned, while service slots are merged into continuous
 * ranges. Tapping a slot pushes BookTimeslotPage with it, and TrainerActivity takes precedence
 * over Service whenever both are set.
 */
using System;
using Xamarin.Forms;
using App.Platform;
using App.Platform.Ioc;
using System.Linq;
using NodaTime;
using System.Threading.Tasks;
using App.Platform.Forms.Pages;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Models.Appointments.TimeSlots;
using Member.Base.Commands;
using Member.Base.Api.Models.Serialize.TimeSlot;
using Member.Base.Api.Models.Serialize.Service;
using Member.Base.Api.Models.Serialize.TrainerActivity;
using Member.Base.Api.Models.Serialize.Client;
using System.Collections.Generic;
using Member.Base.Cells;
using Member.Base.Headers;
using Member.Base.Headers.GroupingCollections;
using Member.Base.Services;
using Member.Base.Pages.Schedule;
using Member.Base.Views.Schedule;
using Index = Member.Base.Api.Models.Serialize.TimeSlot.Index;
using TrainerActivity = Member.Base.Api.Models.Serialize.TrainerActivity;
using Service = Member.Base.Api.Models.Serialize.Service;
using Client = Member.Base.Api.Models.Serialize.Client;

namespace Member.Base.Pages.Schedule
{
    [Provides(typeof(TimeslotsPage))]
    public class TimeslotsPage : AsyncBaseListViewPage<TimeslotCell>
    {
        public PeriodView PeriodView { get; set; }

        private void PeriodViewDateChanged(PeriodView view, LocalDate date)
        {
            UpdateView();
        }

        private void PeriodViewWeekTapped(PeriodView sender)
        {
            UpdateView();
        }

        protected override Task OnItemTapped(object item)
        {
            // TimeSlot becomes null when the tapped item is not an Index. A completed task is
            // returned because the navigation is not awaited.
            new PushNavigationCommand<BookTimeslotPage>(Navigation, page => page.TimeSlot = item as Index).Execute(null);
            return Task.FromResult(false);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            PeriodView = new PeriodView();
            PeriodView.CurrentWeekChanged += PeriodViewDateChanged;
            PeriodView.TodayClicked += PeriodViewWeekTapped;
            // Grouping matches the Day groups that LoadPageAsync sets as ItemsSource.
            ListView.IsGroupingEnabled = true;
            ListView.GroupHeaderTemplate = new DataTemplate(() => new TextHeader { Height = 25 });
        }

        protected override void SetupLayout()
        {
            // Content is assumed to be a StackLayout. PeriodView goes in at index 0 so it sits
            // above the list, which needs SetupControls to have run first.
            base.SetupLayout();

            (Content as StackLayout).Children.Insert(0, PeriodView);
        }

        public TrainerActivity.Index TrainerActivity { get; set; }
        public Service.Show          Service         { get; set; }

        /// <summary>
        /// The client argument is unused. LoadPageAsync reads the current linked client from the
        /// runtime settings.
        /// </summary>
        protected void SwitchScheduleToLinkedClient(Client.Index client)
        {
            UpdateView();
        }

        public long? AppointmentId { get; set; }

        protected override async Task LoadPageAsync()
        {
            // The window runs from midnight of CurrentDate to midnight one week later, both
            // converted to UTC instants.
            var fromLocalDate  = PeriodView.CurrentDate;
            var FromUtc        = fromLocalDate.AtMidnight().ToUtc().ToInstant();
            var tillLocalDate  = PeriodView.CurrentDate.PlusWeeks(1);
            var TillUtc        = tillLocalDate.AtMidnight().ToUtc().ToInstant();
            List<Index> result = null;

            if (TrainerActivity != null)
            {
                var request = new Request
                {
                    TrainerActivityId = TrainerActivity.Id,
                    Since             = FromUtc,
                    Till              = TillUtc,
                    ClientId          = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current?.Id
                };
                var all = await new AppointmentsController().TimeSlotsAsync(request);

                result = all.TimeSlots;
            }
            else if (Service != null)
            {
                // ClientId is null when no linked client is selected.
                var request = new Request
                {
                    ServiceId = Service.Id,
                    LocationId = Resolver.Resolve<IRuntimeSettingsService>().Locations.Current.RealId,
                    Since = FromUtc,
                    Till = TillUtc,
                    ClientId = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current?.Id
                };
                var all = await new AppointmentsController().TimeSlotsAsync(request);

                // Sorting by start lets one pass merge slots: each slot either starts a new range
                // or extends the last one.
                var groups = all?.TimeSlots?.OrderBy(x => x.Since);
                if (groups != null) {
                    result = new List<Index>();
                    Index lower = null;
                    foreach (var item in groups)
                    {
                        // A new range starts only when a slot begins strictly after the current
                        // one ends, so touching slots merge. For example, 9:00-10:00, 9:30-10:30,
                        // 10:30-11:00 and 11:15-12:00 become 9:00-11:00 and 11:15-12:00.
                        if (lower == null || lower.Till < item.Since)
                        {
                            // Each merged range gets a new trainer activity holding a copy of the
                            // page's Service fields and the current location.
                            lower = new Index
                            {
                                Since = item.Since,
                                Till = item.Till,
                                TrainerActivity = new TrainerActivity.Index
                                {
                                    Service = new Service.Index
                                    {
                                        Id = Service.Id,
                                        ServiceTitle = Service.ServiceTitle,
                                        DurationInHours = Service.DurationInHours,
                                        DurationInMinutes = Service.DurationInMinutes
                                    },
                                    Location = Resolver.Resolve<IRuntimeSettingsService>().Locations.Current
                                }
                            };
                            result.Add(lower);
                        }
                        else if (item.Till > lower.Till)
                        {
                            lower.Till = item.Till;
                        }
                    }
                }
            }

            // Rows are ordered by the text of Since and Till joined with a dot, then grouped by
            // the local date of Since. A range that crosses midnight stays under its start day.
            if (result?.Count > 0) {
                //set our ListView Our Grouped Data Source <3
                ListView.ItemsSource = result.OrderBy(x => $"{x.Since}.{x.Till}").GroupBy(x => x.Since.ToLocal().Date).Select(grouping => new Day<Index>(grouping.Key, grouping));
            }
            else {
                // This branch also covers the case where neither TrainerActivity nor Service is
                // set.
                ListView.ItemsSource = null;
                nothingToShow = true;
            }
        }

        public override void UpdateView()
        {
            base.UpdateView();

            // With neither property set, the title is left unchanged.
            if (TrainerActivity != null)
            {
                Title = TrainerActivity.Service.ServiceTitle;
            }
            else if (Service != null)
            {
                Title = Service.ServiceTitle;
            }
        }
    }
}
