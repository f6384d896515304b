/*
 * Lists trainers that match the search text, the current location and the current service
 * category, sorted by name. Tapping a row opens TrainerPage with that trainer's id. When
 * ShouldRedirectIfSingle is true and the search returns exactly one trainer, the list is never
 * filled and the page navigates straight to that trainer. Changing the service category, location
 * or linked client in the bottom toolbar reloads the list.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Services;
using Member.Base.Views.BottomToolbars;
using System.Threading.Tasks;
using System.Linq;
using Member.Base.Api.Models.Serialize.MobileApplicationSection;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Trainers.Index;
using App.Platform;
using App.Platform.Api;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Index = Member.Base.Api.Models.Trainers.Index;

namespace Member.Base.Pages.Trainers
{
    [Provides(typeof(TrainersPage))]
    public class TrainersPage : AsyncBaseListViewPage<TrainerCell>
    {
        /// <summary>
        /// Static, so it applies to every instance of the page.
        /// </summary>
        public static bool ShouldRedirectIfSingle { get; set; } = true;

        /// <summary>
        /// Skips UpdateView on the first appearance and refreshes the title and placeholder on
        /// later ones.
        /// </summary>
        private bool _isInited;

        public override void UpdateView()
        {
            // Uses the current service category's name, and falls back to the localized title when
            // there is no current category or its name is null.
            Title = Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.NameInMemberApp ??
                    Localization.TrainersPage.Title;
            SearchBar.Placeholder = Localization.TrainersPage.SearchPlaceholder;
            base.UpdateView();
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            BottomToolbar = new ServiceCategoryAndLinkedClientsBottomToolbar(Api.Models.Serialize.MobileApplicationSection.Section.Trainers)
            {
                OnServiceCategoryChanged = () => { Reload(); }
            };
            
            ToolbarLocationsButton = GetToolbarLocationsButton(false);
        }
        
        protected override void SetupLayout()
        {
            // The progressive bottom bar replaces the toolbar and drops the locations button. This
            // has to happen before base.SetupLayout, which uses them.
            if (UIConfig.IsProgressiveBottomBar)
            {
                ToolbarLocationsButton = null;

                BottomToolbar = new RollersBottomToolbar()
                    .WithLocations(false, () => Reload())
                .WithLinkedClients(() => Reload())
                .Build();
            }

            base.SetupLayout();
        }

        protected override Task OnItemTapped(object item)
        {
            // The tapped item is expected to be a trainer Index; its Id becomes the new page's
            // ModelId.
            new PushNavigationCommand<TrainerPage>(Navigation, page =>
            {
                page.ModelId = (item as Api.Models.Serialize.Trainer.Index).Id;
            }).Execute(null);
            
            return Task.FromResult(false);
        }
        
        protected override void SetupListViewHeader()
        {
            ListView.Header = SearchBar;
        }

        protected override async Task LoadPageAsync()
        {
            var request = PrepareRequest();

            var response = await new TrainersController().IndexAsync(request);

            if (response.StatusCode == StatusCode.OK)
            {
                if (ShouldRedirectIfSingle && response.Trainers.Count == 1)
                {
                    // When this page is the only page in the navigation stack, a
                    // DetailNavigationCommand is used; otherwise a SwitchNavigationCommand is
                    // used. Both open the single trainer.
                    var navigationCommand = Navigation.NavigationStack.Count != 1
                        ? (ICommand) new SwitchNavigationCommand<TrainerPage>(Navigation,
                            page => { page.ModelId = response.Trainers.First().Id; }, false)
                        : new DetailNavigationCommand<TrainerPage>(page => { page.ModelId = response.Trainers.First().Id; });
                    
                    navigationCommand.Execute(null);
                }
                else
                {
                    // Sorted by Name. With a single result and redirect off, the list shows that
                    // one trainer.
                    ListView.ItemsSource = response.Trainers.OrderBy(x => x.Name).ToList();
                }
            }
        }

        protected virtual Index.Request PrepareRequest()
        {
            // Location and search text are always sent. ServiceCategoryId is null when no category
            // is current, and Disabled is false.
            return new Index.Request
            {
                UnifiedFilters = new Index.Request.UnifiedFiltersHash
                {
                    Fulltext = SearchBar.Text,
                    TrainerActivityLocationIds = Resolver.Resolve<IRuntimeSettingsService>().Locations.Current.RealId,
                    Disabled = false,
                    ServiceCategoryId = Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current?.Id
                }
            };  
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (_isInited)
            {
                UpdateView();
            }

            _isInited = true;
        }
    }
}
