/*
 * Browses the service list and opens a service's detail page on tap. Loading and filtering match
 * the filter page: the search text, starred toggle, ActivityCategory and the current service
 * category and location go to ServicesController.IndexAsync. Tapping a row pushes ServicePage with
 * ModelId set to the tapped service's Id, and that page then fetches the full record.
 */
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize;
using Member.Base.Api.Models.Serialize.ActivityCategory;
using Member.Base.Api.Models.Serialize.Location;
using Member.Base.Api.Models.Serialize.Service;
using Member.Base.Api.Models.Services.Index;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Services;
using App.Platform.Api;
using App.Platform.Ioc;
using Ioc = App.Platform.Ioc;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using App.Platform;

namespace Member.Base.Pages.Services {
    [Provides(typeof(ServicesPage))]
    public class ServicesPage : AsyncStarredListViewPage<ServiceCell> {
        public Api.Models.Serialize.ActivityCategory.Index ActivityCategory { get; set; }

        public override void UpdateView() {
            // The page title uses the current service category's member-app name, and falls back
            // to the generic title when there is no current category or it has no name.
            Title = Ioc.Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.NameInMemberApp ?? Localization.ServicesPage.Title;

            SearchBar.Placeholder = Localization.ServicesPage.SearchPlaceholder;

            base.UpdateView();
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            UpdateView();
        }

        protected override Task OnItemTapped(Object item) {
            new PushNavigationCommand<ServicePage>(Navigation, page => {
                // Only the Id is passed on; ServicePage loads the full service itself using
                // ModelId.
                page.ModelId = (item as Api.Models.Serialize.Service.Index).Id;
            }).Execute(null);
            return Task.FromResult(false);
        }

        protected override void SetupListViewHeader() {
            ListView.Header = SearchBar;
        }

        protected override async Task LoadPageAsync() {
            var request = PrepareRequest();
            var response = await new ServicesController().IndexAsync(request);

            // A failed load is reported through OnPageFailed and leaves the previous items in
            // place.
            if (response.StatusCode != StatusCode.OK) {
                OnPageFailed();
                return;
            }

            ListView.ItemsSource = response.Services;
        }

        /// <summary>
        /// This method is overridable, and it builds the filters fresh from the current UI and
        /// runtime settings on every load.
        /// </summary>
        protected virtual Request PrepareRequest() {
            var request = new Request {
                UnifiedFilters = new Request.UnifiedFiltersHash {
                    Starred = ShowStarred,
                    ActivityCategoryId = ActivityCategory?.Id,
                    ServiceCategoryId = Ioc.Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.Id,
                    Fulltext = SearchBar.Text,
                    LocationId = Ioc.Resolver.Resolve<IRuntimeSettingsService>().Locations.Current?.RealId
                },
                UnifiedSorting = new Request.UnifiedSortingHash {
                    Name = true
                }
            };
            return request;
        }
    }
}
