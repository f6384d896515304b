/*
 * Shows a schedule limited to the current linked client's occurrences, on top of a shared schedule
 * page base. SetupLayout decides whether locations are filtered through the bottom toolbar or
 * through a locations button. That choice sets ShowAllLocations, which then controls the button
 * text in UpdateView and whether PrepareRequestMessageAsync drops the location filter. When an
 * occurrence changes, the page fetches the list again with the same request, adds or removes that
 * occurrence, and refreshes the table. The static BottomBarAppliedFilters is read both during
 * setup and on every request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using App.Platform;
using Member.Base.Services;
using Member.Base.Commands;
using Member.Base.Pages.Trainers;
using Member.Base.Api;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Models.Serialize.Occurrence;
using Member.Base.Api.Models.Occurrences.Index;
using Member.Base.Views;
using Member.Base.Views.BottomToolbars;
using Xamarin.Forms;

namespace Member.Base.Pages.Schedule
{
    [Provides(typeof(MySchedulePage))]
    public class MySchedulePage
    : BaseSchedulePage
    {
        protected bool ShowAllLocations = false;


        protected override void SetupLayout()
        {
            base.SetupLayout();

            var locations = Resolver.Resolve<IRuntimeSettingsService>().Locations;
            if(locations.All?.Count > 1
            && BottomBarAppliedFilters.HasFlag(RollersBottomToolbar.BarFilters.Locations)
            && this.BottomToolbar is RollersBottomToolbar)
            {
                // With more than one location and a toolbar that filters by location, the current
                // location is reset to the null location before the toolbar filters are applied.
                locations.Current = locations.NullLocation;
            }
            // If the toolbar filters cannot be applied, a locations button is used instead, and
            // the schedule shows all locations until that button is tapped.
            if(!this.TryApplyProgressiveBottomFilters(BottomBarAppliedFilters))
            {
                ShowAllLocations = true;
                this.ToolbarLocationsButton = new Button
                {
                    StyleClass = new [] { "ToolbarLayoutButtonToolbarLocationsButton" },
                    ClassId = "ToolbarLocationsButton",
                    Command = new Xamarin.Forms.Command(() =>
                    {
                        // Cleared before opening the locations page, so later requests keep the
                        // location filter and UpdateView stops forcing the "all" label.
                        this.ShowAllLocations = false;
                        new PushNavigationCommand<LocationsPage>(
                            this.Navigation).Execute(null);
                    })
                };
            }
        }


        protected override void SwitchScheduleToServiceCategory()
        {
            new DetailNavigationCommand<ClubSchedulePage>().Execute(null);
        }


        public override void UpdateView()
        {
            this.Title = this.Localization.SchedulePage.MyScheduleTitle;

            base.UpdateView();

            if(this.ToolbarLocationsButton != null && this.ShowAllLocations)
            {
                this.ToolbarLocationsButton.Text = this.Localization.SchedulePage.AllButton;
            }
        }

        
        protected override async Task<Member.Base.Api.Models.Occurrences.Index.Request> PrepareRequestMessageAsync()
        {
            var request = await base.PrepareRequestMessageAsync();

            // Every filter except client and location is cleared, so the results are scoped to the
            // current linked client.
            request.UnifiedFilters.ServiceCategoryId = null;
            request.UnifiedFilters.ClientId = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current.Id;
            request.UnifiedFilters.Individual = null;
            request.UnifiedFilters.ActivityCategoryId = null;
            request.UnifiedFilters.TrainerId = null;
            request.UnifiedFilters.ServiceId = null;
            // The location filter is removed when all locations are shown or when the toolbar is
            // not set to filter by location.
            if(this.ShowAllLocations || !BottomBarAppliedFilters.HasFlag(RollersBottomToolbar.BarFilters.Locations))
            {
                request.UnifiedFilters.LocationId = null;
            }

            return request;
        }


        protected override async Task UpdateScheduleOccurrence(Member.Base.Api.Models.Serialize.Occurrence.Index occurrence, bool cancelled)
        {
            var request = await this.PrepareRequestMessageAsync();
            var response = await new OccurrencesController().IndexAsync(request);

            if(response.Occurrences != null)
            {
                // The fresh response may still hold the server's copy of the changed occurrence,
                // so that copy is removed first.
                var all = response.Occurrences.Where(o => o.Id != occurrence.Id).ToList();

                if(!cancelled)
                {
                    // The occurrence is added back only if it is not cancelled and is still joined
                    // or waiting. A cancelled booking therefore disappears even if the server
                    // still lists it.
                    if(occurrence.IsJoined || occurrence.IsWaiting)
                    {
                        all = all.Concat(new List<Member.Base.Api.Models.Serialize.Occurrence.Index> { occurrence }).ToList();
                    }
                }

                response.Occurrences = all;
            }

            await this.UpdateTableViewFromTaskResult(response);
        }


        /// <summary>
        /// Static, so it is shared by every instance; only this class can read it.
        /// </summary>
        public static RollersBottomToolbar.BarFilters BottomBarAppliedFilters { private get; set; } =
            RollersBottomToolbar.BarFilters.Locations
            | RollersBottomToolbar.BarFilters.LinkedClients;
    }
}
