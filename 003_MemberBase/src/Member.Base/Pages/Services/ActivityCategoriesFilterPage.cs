/*
 * Shows a searchable list of activity categories, hands the picked one to whoever set Callback,
 * then pops itself off the navigation stack. LoadPageAsync sends the search bar text as a
 * full-text filter and fills the list from the response, or calls OnPageFailed on a non-success
 * status. A row tap and the toolbar Clear button both end in OnItemTapped, Clear with null, so the
 * callback receives either a category or null.
 */
using System;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models.ActivityCategories.Index;
using Member.Base.Api.Models.Serialize.ActivityCategory;
using Member.Base.Cells;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Member.Base.Pages.Services
{
    [Provides(typeof(ActivityCategoriesFilterPage))]

    public class ActivityCategoriesFilterPage : AsyncBaseListViewPage<ActivityCategoryCell>
    {
        /// <summary>
        /// Set by the opening page before navigation; if it is left null, a selection still closes
        /// the page but reports nothing.
        /// </summary>
        public Action<Api.Models.Serialize.ActivityCategory.Index> Callback { get; set; }

        #region Setup

        protected override void SetupToolbar()
        {
            ToolbarElements.Add(new Button()
            {
                StyleClass = new[]
                    {
                        App.Platform.Theming.Resources.ToolbarLayoutButtonToolbarRectangleButton
                    },
                ClassId = "ToolbarRectangleButton",
                Text = Localization.FeedbackPage.Clear,
                Command = new Command(() => OnItemTapped(null))
            });

            base.SetupToolbar();
        }

        public override void UpdateView()
        {
            Title = Localization.ActivityCategoriesPage.Title;
            SearchBar.Placeholder = Localization.ActivityCategoriesPage.SearchPlaceholder;
            base.UpdateView();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs after the base so the title and placeholder are reapplied each time the page
            // appears.
            UpdateView();
        }

        #endregion

        #region Event

        protected override Task OnItemTapped(object item)
        {
            // The `as` cast turns a tap on anything that is not a category Index into null.
            Callback?.Invoke(item as Api.Models.Serialize.ActivityCategory.Index);
            // The pop is started without being awaited, so the method returns at once.
            Navigation.PopAsync();
            return Task.FromResult(false);
        }

        #endregion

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

            if (activityCategoriesResponse.StatusCode != App.Platform.Api.StatusCode.Success)
            {
                OnPageFailed();
                return;
            }

            ListView.ItemsSource = activityCategoriesResponse.ActivityCategories;
        }

        #endregion
    }
}
