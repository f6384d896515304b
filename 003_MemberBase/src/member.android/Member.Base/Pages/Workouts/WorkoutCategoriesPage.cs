/*
 * Lists workout categories, optionally limited to the club given by the Lookup intent, and opens
 * WorkoutsPage for a tapped category. LoadPageAsync builds its request from the search text, the
 * intent's club id and the starred toggle. On success it stores the list, and OnPageLoaded then
 * binds it through the DoLocalFiltering hook.
 */
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Serialize.Club;
using Member.Base.Api.Models.WorkoutCategories.Index;
using Member.Base.Cells;
using App.Platform.Forms;
using App.Platform.Ioc;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Commands.Navigation;
using System.Collections.Generic;
using System;
using Member.Base.Api.Models.Serialize.WorkoutCategory;

namespace Member.Base.Pages.Workouts
{
    [Provides(typeof(WorkoutCategoriesPage))]
    public class WorkoutCategoriesPage : AsyncStarredListViewPageWithIntent<Lookup, EmptyCell>
    {
        public List<Api.Models.Serialize.WorkoutCategory.Index> WorkoutCategories { get; set; }

        protected override void OnPageLoading()
        {
            base.OnPageLoading();

            // Without an intent, the page falls back to the localized default title.
            if (Intent != null)
            {
                Title = Intent.Title;
            }
            else
            {
                Title = this.Localization.WorkoutCategoriesPage.Title;
            }

            SearchBar.Placeholder = this.Localization.WorkoutCategoriesPage.SearchPlaceholder;
        }

        protected override Task OnItemTapped(object item)
        {
            // The tapped category is passed to the navigation command, which opens WorkoutsPage;
            // the returned task completes at once and does not wait for the navigation.
            new NavigationCommand<Api.Models.Serialize.WorkoutCategory.Index, WorkoutsPage>(Navigation).Execute(item);

            return Task.FromResult(false);
        }

        protected override void SetupListViewHeader()
        {
            // With the search bar as the list header, it scrolls together with the items.
            ListView.Header = SearchBar;
        }

        protected override async Task LoadPageAsync()
        {
            var request = PrepareRequest();
            var response = await new WorkoutCategoriesController().IndexAsync(request);

            if (response.StatusCode == StatusCode.Ok)
            {
                // When the status is not Ok, WorkoutCategories keeps its previous value, which is
                // null on the first load.
                WorkoutCategories = response.Data;
            }
            else
            {
                _ = Resolver.Resolve<Api.Configuration>().AllowOfflineMode;
            }
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            ListView.ItemsSource = DoLocalFiltering();
        }

        /// <summary>
        /// Subclasses can override this to filter on the client; the base version returns the
        /// fetched list unchanged.
        /// </summary>
        protected virtual List<Api.Models.Serialize.WorkoutCategory.Index> DoLocalFiltering()
        {
            return WorkoutCategories;
        }

        protected virtual Api.Models.WorkoutCategories.Index.Request PrepareRequest()
        {
            // Hidden categories are always excluded, ClubId is null when there is no intent, and
            // the search text goes to the server as a full-text filter.
            return new Api.Models.WorkoutCategories.Index.Request
            {
                UnifiedFilters = new Api.Models.WorkoutCategories.Index.Request.UnifiedFiltersHash
                {
                    Fulltext = SearchBar.Text,
                    ClubId = Intent?.Id,
                    Starred = ShowStarred,
                    Hidden = false
                },
            };
        }
    }
}
