/*
 * Lists the regions whose clubs can be browsed and, when one is tapped, opens DirectoryClubsPage
 * with a new intent holding that region. The regions come from the runtime settings' locations,
 * not from a network call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Forms.Pages;
using App.Platform.Forms.Helpers;
using App.Platform.Ioc;
using Member.Base.Api;
using Member.Base.Api.Models.Serialize;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Services;
using Xamarin.Forms;

namespace Member.Base.Pages.Club
{   
    [Provides (typeof (DirectoryRegionsPage))]
    public class DirectoryRegionsPage : AsyncStarredListViewPage<ArrowCell>
    {
        protected override void SetupLayout ()
        {
            base.SetupLayout();

            Title = Localization.ClubDirectory.RegionsTitle;

            SearchBar.Placeholder = Localization.ClubDirectory.SearchRegions;
        }

        protected override void SetupControls ()
        {
            // A single binding, so each ArrowCell shows the region's Name.
            _listCellBindings = new string[]{ "Name" };
            base.SetupControls ();
        }

        protected override Task OnItemTapped (object item)
        {
            new PushNavigationCommand<DirectoryClubsPage> (Navigation, page => page.SetIntent (new ClubDirectoryIntent {
                SelectedRegion = item as Api.Models.Serialize.Region.Index
            })).Execute (null);

            return Task.FromResult (true);
        }

        protected override void SetupListViewHeader()
        {
            ListView.Header =  SearchBar;
        }

        protected override Task LoadPageAsync ()
        {
            Api.Locations locations = Resolver.Resolve<IRuntimeSettingsService>().Locations;
            var models = locations.All;
            // A region is kept when it is not disabled and the first location with its RegionId
            // has DirectoryIsEnabled. Only that first match counts, and a region with no locations
            // is dropped.
            var regs = locations.Regions?.Where(r => !r.Disabled && (models?.FirstOrDefault(l => l.RegionId == r.Id)?.DirectoryIsEnabled ?? false));
            // Regions are matched by name prefix, ignoring case under the current culture, so an
            // empty or missing search keeps every region.
            var result = regs?.Where (r => r.Name.StartsWith (SearchBar.Text?.Trim () ?? string.Empty, StringComparison.CurrentCultureIgnoreCase));
            ListView.ItemsSource = result;
            return Task.FromResult (true);
        }
    }
}
