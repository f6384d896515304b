/*
 * Lists the workouts in a category and filters them by search text and the starred toggle.
 * LoadPageAsync asks WorkoutsController for the matching workouts, and OnPageLoaded binds the
 * result to the list. Tapping a row opens WorkoutPage, with the tapped item as its intent.
 */
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using App.Platform.Commands.Navigation;
using System.Threading.Tasks;
using App.Platform.Api;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Serialize.WorkoutCategory;
using Xamarin.Forms;
using System.Collections.Generic;
using Xamarin.Forms.Extended;
using System;
using App.Platform.Forms;

namespace Member.Base.Pages.Workouts
{
    [Provides(typeof(WorkoutsPage))]
    public class WorkoutsPage : AsyncStarredListViewPageWithIntent<Api.Models.Serialize.WorkoutCategory.Index, Cells.WorkoutCell>
    {
        protected List<Api.Models.Serialize.Workout.Index> Workouts { get; set; }

        protected override void SetupUI()
        {
            base.SetupUI();

            Title = Localization.WorkoutsPage.Title;
            SearchBar.Placeholder = Localization.WorkoutsPage.SearchPlaceholder;
        }

        protected override Task OnItemTapped(object item)
        {
            // The tapped item itself becomes the WorkoutPage intent, so it must be a
            // Workout.Index.
            var command = new NavigationCommand<Api.Models.Serialize.Workout.Index, WorkoutPage>(Navigation);
            command.Execute(item);
            // Navigation starts synchronously, and an already completed task is returned.
            return Task.FromResult(false);
        }

        protected override void SetupListViewHeader()
        {
            ListView.Header = SearchBar;
        }

        protected override async Task LoadPageAsync()
        {
            var request = new Api.Models.Workouts.Index.Request
            {
                UnifiedFilters = new Api.Models.Workouts.Index.Request.UnifiedFiltersHash
                {
                    Starred = ShowStarred,
                    Fulltext = SearchBar.Text,

                    CategoryIds = Intent?.Id
                }
            };

            var response = await new WorkoutsController().IndexAsync(request);
            // Only status 0 replaces the list. Otherwise the previous list, or null, stays and is
            // what OnPageLoaded binds.
            if (response.StatusCode == 0)
            {
                Workouts = response.Workouts;
            }
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            ListView.ItemsSource = Workouts;
        }
    }
}
