/*
 * Lists trainer activities, each linking a service to a trainer, optionally narrowed to one
 * Trainer. LoadPageAsync sends the trainer, current location, current service category and starred
 * toggle to TrainerActivitiesController.IndexAsyncMobile. It then sorts the result by service
 * title on the client. Tapping an activity opens timeslots for one-to-one services or the club
 * schedule otherwise. UpdateView personalises the title with the trainer's first name when a
 * trainer is set.
 */
using Member.Base.Api.Controllers.Clubs;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize;
using Member.Base.Api.Models.Serialize.Client;
using Member.Base.Api.Models.Serialize.Location;
using Member.Base.Api.Models.Serialize.Service;
using Member.Base.Api.Models.Serialize.ServiceCategory;
using Member.Base.Api.Models.Serialize.Tag;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Api.Models.Serialize.TrainerActivity;
using Member.Base.Api.Models.Services;
using Member.Base.Api.Models.Services.Show;
using Member.Base.Api.Models.TrainerActivities;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Pages.Schedule;
using Member.Base.Services;
using Member.Base.Views;
using Member.Base.Views.BottomToolbars;
using App.Platform.Api;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Ioc = App.Platform.Ioc;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using App.Platform;

namespace Member.Base.Pages.Services {
    [Provides(typeof(TrainerActivitiesPage))]
    public class TrainerActivitiesPage : AsyncStarredListViewPage<TrainerActivityCell> {
        /// <summary>
        /// When this is null the request has no trainer id and the title stays generic.
        /// </summary>
        public Api.Models.Serialize.Trainer.Show Trainer { get; set; }

        protected override void SetupUI() {
            base.SetupUI();

            // This generic title is replaced in UpdateView when Trainer is set.
            Title = Localization.TrainerActivitiesPage.Title;
            SearchBar.Placeholder = Localization.TrainerActivitiesPage.SearchPlaceholder;
        }

        protected override void SetupControls() {
            base.SetupControls();

            ToolbarLocationsButton = GetToolbarLocationsButton(true);
        }

        protected override void SetupLayout() {
            // The bottom toolbar is chosen here, before base.SetupLayout runs, and the progressive
            // variant replaces this default when configured.
            BottomToolbar = new LinkedClientsBottomToolbar(null, null) {
                OnBookingClientChanged = SwitchScheduleToLinkedClient
            };

            if (UIConfig.IsProgressiveBottomBar) {
                // In progressive mode the top locations button is dropped, and the bottom toolbar
                // is built with locations enabled.
                ToolbarLocationsButton = null;

                BottomToolbar = new RollersBottomToolbar()
                    .WithLocations(true)
                    .WithLinkedClients(() => Reload())
                    .Build();
            }

            base.SetupLayout();
        }

        protected void SwitchScheduleToLinkedClient(Api.Models.Serialize.Client.Index client) {
        }

        protected override Task OnItemTapped(Object item) {
            var trainerActivity = item as Api.Models.Serialize.TrainerActivity.Index;
            // Only a group size of exactly 1 opens timeslots for the activity; any other size, 0
            // included, opens the club schedule filtered to that service and trainer.
            if (trainerActivity.Service.GroupSize == 1) {
                new PushNavigationCommand<TimeslotsPage>(Navigation, page => {
                    page.TrainerActivity = trainerActivity;
                }).Execute(null);
            } else {
                new PushNavigationCommand<ClubSchedulePage>(Navigation, page => {
                    page.Service = trainerActivity.Service;
                    page.Trainer = trainerActivity.Trainer;
                }).Execute(null);
            }
            return Task.FromResult(false);
        }

        protected override void SetupListViewHeader() {
            ListView.Header = SearchBar;
        }

        protected override async Task LoadPageAsync() {
            var request = new Api.Models.TrainerActivities.Index.Request {
                UnifiedFilters = new Api.Models.TrainerActivities.Index.Request.UnifiedFiltersHash {
                    TrainerId = Trainer?.Id,
                    LocationId = Ioc.Resolver.Resolve<IRuntimeSettingsService>().Locations.Current?.RealId,
                    ServiceCategoryId = Ioc.Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.Id,
                    Starred = ShowStarred
                }
            };

            var response = await new TrainerActivitiesController().IndexAsyncMobile(request);

            if (response.StatusCode == StatusCode.OK) {
                // The list is sorted by service title on the client, so activities of the same
                // service sit together. A non-OK response leaves the list unchanged.
                ListView.ItemsSource = response.TrainerActivities.OrderBy(x => x.Service.ServiceTitle).ToList();
            }
        }

        public override void UpdateView() {
            // The base update runs first, so the personal title set below is not overwritten by
            // it.
            base.UpdateView();

            if (Trainer != null) {
                // The trainer's first name fills the PersonalTitle format.
                Title = string.Format(Localization.TrainerActivitiesPage.PersonalTitle, Trainer.FirstName);
            }
        }
    }
}
