/*
 * Lists activity categories filtered by the search bar text and opens ServicesPage for the tapped
 * one. The search bar and a description label sit together in the list header. A non-success
 * response leaves the current list untouched and reports nothing.
 */
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models.ActivityCategories.Index;
using Xamarin.Forms;
using System.Threading.Tasks;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Api.Models.Serialize.ActivityCategory;

namespace Member.Base.Pages.Services
{
    [Provides(typeof(ActivityCategoriesPage))]

    public class ActivityCategoriesPage : AsyncBaseListViewPage<ActivityCategoryCell>
    {
        #region Setup

        protected override void SetupUI()
        {
            base.SetupUI();
            Title = Localization.ActivityCategoriesPage.Title;
            SearchBar.Placeholder = Localization.ActivityCategoriesPage.SearchPlaceholder;
        }
        #endregion

        #region Event

        protected override Task OnItemTapped(object item)
        {
            // The initializer lambda runs on the new ServicesPage, so its ActivityCategory comes
            // from the tapped item; an item of another type sets it to null.
            new PushNavigationCommand<ServicesPage>(Navigation, (page) =>
            {
                page.ActivityCategory = item as Index;
            }).Execute(null);
            return Task.FromResult(false);
        }

        #endregion

        protected override void SetupListViewHeader()
        {
            // Placing SearchBar inside the header makes it scroll with the rows instead of staying
            // fixed above them.
            ListView.Header = new StackLayout()
            {
                Children =
                {
                    SearchBar,
                    new Label(){Text = Localization.ActivityCategoriesPage.SearchDescription, ClassId = App.Platform.Theming.Resources.HeaderLabel}
                }
            };
        }

        #region Loader

        protected override async Task LoadPageAsync()
        {
            var activityCategoriesRequest = new Request
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Fulltext = SearchBar.Text
                }
            };

            var activityCategoriesResponse = await new ActivityCategoriesController().IndexAsync(activityCategoriesRequest);

            // Only a success replaces ItemsSource; on any other status the previous rows stay
            // visible.
            if (activityCategoriesResponse.StatusCode == App.Platform.Api.StatusCode.Success)
            {
                ListView.ItemsSource = activityCategoriesResponse.ActivityCategories;
            }
        }

        #endregion
    }
}
