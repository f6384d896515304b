/*
 * Shows a searchable list of trainers for picking one. Tapping a row or pressing Clear passes the
 * choice, or null, to Callback and pops the page. LoadPageAsync sends the filters from
 * PrepareRequest: search text, current location, current category and only non-disabled trainers.
 * It shows the returned trainers sorted by name. The title and search placeholder are refreshed in
 * UpdateView each time the page appears.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize;
using Member.Base.Api.Models.Trainers.Index;
using Member.Base.Api.Controllers.Users;
using Trainer = Member.Base.Api.Models.Serialize.Trainer;

namespace Member.Base.Pages.Trainers
{
    [App.Platform.Ioc.ProvidesAttribute(typeof(Pages.Trainers.TrainerFilterPage))]
    public class TrainerFilterPage : AsyncBaseListViewPage<Cells.TrainerFilterCell>
    {
        /// <summary>
        /// Receives the tapped trainer, or null when Clear is pressed; it is invoked before the
        /// page is popped.
        /// </summary>
        public Action<Api.Models.Serialize.Trainer.Index> Callback { get; set; }

        public override void UpdateView()
        {
            // Falls back to the localized trainers title when there is no current category or its
            // member-app name is null.
            Title = Resolver.Resolve<Member.Base.Services.IRuntimeSettingsService>().ServiceCategories.Current?.NameInMemberApp
                ?? Localization.TrainersPage.Title;
            SearchBar.Placeholder = Localization.TrainersPage.SearchPlaceholder;
            base.UpdateView();
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            ToolbarLocationsButton = GetToolbarLocationsButton(true);
        }

        protected override Task OnItemTapped(object item)
        {
            // The `as` cast means an item that is not a Trainer.Index also reaches the callback as
            // null.
            Callback?.Invoke((item as Trainer.Index));
            // PopAsync is not awaited; a completed task with false is returned immediately.
            Navigation.PopAsync();

            return Task.FromResult<Boolean>(false);
        }

        protected override void SetupListViewHeader()
        {
            ListView.Header = SearchBar;
        }

        protected override void SetupToolbar()
        {
            var elements = ToolbarElements;

            // Clear goes through OnItemTapped(null), so the callback receives null and the page
            // closes.
            var ClearToolbarButton = new Button
            {
                Text = Localization.FeedbackPage.Clear,
                StyleClass = new[] { "ToolbarLayoutButtonToolbarRectangleButton" },
                ClassId = "ToolbarRectangleButton",
                Command = new Command(() => OnItemTapped(null))
            };
            elements.Add(ClearToolbarButton);

            base.SetupToolbar();
        }

        protected override async Task LoadPageAsync()
        {
            var arguments = PrepareRequest();

            var result = await new TrainersController().IndexAsync(arguments) as Member.Base.Api.Models.Trainers.Index.Response;
            // On a non-Ok status the list keeps its previous items.
            if (result.StatusCode == App.Platform.Api.StatusCode.Ok)
            {
                ListView.ItemsSource = result.Trainers
                    .OrderBy(x => x.Name)
                    .ToList();
            }
        }

        protected override void SetupLayout()
        {
            if(UIConfig.IsProgressiveBottomBar)
            {
                // With the progressive bottom bar, the location picker moves from the top toolbar
                // to a bottom toolbar with locations enabled. Both are set before base.SetupLayout
                // runs.
                ToolbarLocationsButton = null;

                BottomToolbar = new Views.BottomToolbars.RollersBottomToolbar()
                    .WithLocations(true)
                    .Build();
            }

            base.SetupLayout();
        }

        /// <summary>
        /// Virtual so that subclasses can change the filters; the current location's single RealId
        /// is sent as LocationIds.
        /// </summary>
        protected virtual Request PrepareRequest()
        {
            return new Request
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Fulltext = SearchBar.Text,
                    LocationIds = Resolver.Resolve<Member.Base.Services.IRuntimeSettingsService>().Locations.Current.RealId,
                    Disabled = false,
                    ServiceCategoryId = Resolver.Resolve<Member.Base.Services.IRuntimeSettingsService>().ServiceCategories.Current?.Id
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refreshing here picks up a category change made while the page was hidden.
            UpdateView();
        }

    }
}
