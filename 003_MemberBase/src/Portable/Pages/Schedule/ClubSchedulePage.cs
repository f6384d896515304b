/*
 * Shows the club-wide schedule for the current service category. On each layout setup it chooses a
 * location, unless the static PreserveLocation flag was set beforehand. The fallback order is the
 * user profile's default location, then the user's home location, then the NullLocation
 * placeholder. The flag is cleared after every setup. Requests from this page are limited to
 * non-individual occurrences that start no earlier than the clock's current time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Services;
using Member.Base.Commands;
using Member.Base.Api;
using Member.Base.Api.Models.Serialize.Occurrence;
using Member.Base.Api.Models.Occurrences.Index;
using Member.Base.Views.BottomToolbars;
using Xamarin.Forms;

namespace Member.Base.Pages.Schedule
{
    [Provides(typeof(ClubSchedulePage))]
    public class ClubSchedulePage
    : BaseSchedulePage
    {
        /// <summary>
        /// Set to true by a caller before this page lays out, to keep the location that is already
        /// current. SetupLayout always resets it to false, so it affects only one setup.
        /// </summary>
        public static bool PreserveLocation { get; set; }


        public override void UpdateView()
        {
            // Uses the member-app name of the current service category. Falls back to the
            // localized title when there is no current category or its name is null.
            this.Title = Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.NameInMemberApp
                ?? this.Localization.SchedulePage.ClubScheduleTitle;

            base.UpdateView();
        }


        protected override void SetupLayout()
        {
            base.SetupLayout();

            var locations = Resolver.Resolve<IRuntimeSettingsService>().Locations;
            if(!PreserveLocation)
            {
                var defaultId = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUserProfile?.DefaultLocationId;
                var homeId = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser?.HomeLocationId;
                // For example, if the default id is 5 and no location has that id, but the home id
                // 3 is in the list, location 3 becomes current. If neither id matches, or All is
                // null, NullLocation is used.
                locations.Current = locations.All?.FirstOrDefault(x => x.Id == defaultId)
                    ?? locations.All?.FirstOrDefault(x => x.Id == homeId)
                    ?? locations.NullLocation;
            }
            PreserveLocation = false;

            this.TryApplyProgressiveBottomFilters(BottomBarAppliedFilters);
        }


        protected override async Task<Member.Base.Api.Models.Occurrences.Index.Request> PrepareRequestMessageAsync()
        {
            var request = await base.PrepareRequestMessageAsync();

            // Excludes individual occurrences from the club schedule.
            request.UnifiedFilters.Individual = false;

            // Clamps the start of the range to now. A Since of yesterday becomes now, while a
            // later Since is kept as it is.
            if(request.UnifiedFilters.Since < Resolver.Resolve<Clock>().Now)
            {
                request.UnifiedFilters.Since = Resolver.Resolve<Clock>().Now;
            }

            return request;
        }


        protected override bool ShouldShowNoOccurrencesLabel()
        {
            return true;
        }


        /// <summary>
        /// Static, with a private getter, so one setting is shared by every instance and is read at
        /// the next SetupLayout. It defaults to the location, trainer, activity category and linked
        /// client filters.
        /// </summary>
        public static RollersBottomToolbar.BarFilters BottomBarAppliedFilters { private get; set; } =
            RollersBottomToolbar.BarFilters.Locations
            | RollersBottomToolbar.BarFilters.Trainers
            | RollersBottomToolbar.BarFilters.ActivityCategories
            | RollersBottomToolbar.BarFilters.LinkedClients;
    }
}
