/*
 * Lists directory clubs as a grid, packing several clubs into each list row: 3 per row on tablets
 * and 2 on other devices. LoadPageAsync asks DirectoriesController for clubs sorted by name,
 * filtered by the search text and, when the intent carries one, by region. SetItemsSource then
 * cuts the result into rows. When a region is set, its name appears in a bottom bar that is
 * otherwise hidden. Picking a club stores it in the same intent object and hands that intent to
 * DirectoryClubDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Member.Base.Api;
using Member.Base.Api.Controllers;
using Member.Base.Api.Models.Serialize;
using App.Platform.Forms.Pages;
using App.Platform.Forms.Helpers;
using Member.Base.Cells;
using App.Platform.Ioc;
using Xamarin.Essentials;
using Member.Base.Commands;
using Member.Base.Pages.Shop;
using Member.Base.Services;
using Member.Base.Api.Models.Directories.Index;
using Member.Base.Api.Models.Serialize.Directory;

namespace Member.Base.Pages.Club
{
    [Provides (typeof (DirectoryClubsPage))]
    public class DirectoryClubsPage : AsyncBaseListViewPageWithIntent<ClubDirectoryIntent, ClubDirectoryCell>, IGridListPage
    {
        protected int ColumnsInCell => Device.Idiom == TargetIdiom.Tablet ? 3 : 2;

        protected Xamarin.Forms.Label BottomLabel { get; set; }

        protected double DeviceWidth => DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;

        protected override void SetupControls ()
        {
            // One binding slot per column; the array is made before the base setup call.
            _listCellBindings = new string[ColumnsInCell];
            base.SetupControls ();

            Title = Localization.ClubDirectory.ClubsTitle; 

            if (!UseParentLogic)
            {
                return;
            }   

            BottomLabel = new Xamarin.Forms.Label ();
            BottomLabel.SetStyleClass (new [] { "BottomRegionBarLabel" });

            // Rows are sized from the screen width in device-independent units. For example, 1080
            // pixels at density 3 is 360 units; with 2 columns that gives a cell size of 180 and a
            // row height of 210.
            var size = (int)(DeviceWidth / ColumnsInCell);
            ListView.RowHeight = (size + 30);

            ListView.ItemSelected += (sender, e) =>
            {
                // Clearing the selection lets the same row raise ItemSelected again the next time
                // it is tapped.
                ListView.SelectedItem = null;
            };
        }

        protected override void SetupLayout ()
        {
            base.SetupLayout();

            ContentStackLayout.Children.Add (new ContentView {
                StyleClass = new [] { "BottomRegionBar" },
                IsVisible = false,
                ClassId = "BottomRegionBar",
                Content = BottomLabel
            });
        }

        protected override void SetupListViewHeader ()
        {
            SearchBar.Placeholder = Localization.ClubDirectory.SearchClubs;
            ListView.Header = SearchBar;
        }

        protected override void OnIntentSet ()
        {
            base.OnIntentSet ();

            // A page opened without an intent gets an empty one, so the region check,
            // LoadPageAsync and OnItemSelected can read Intent without null checks.
            if (Intent == null)
            {
                Intent = new ClubDirectoryIntent();
            }

            // BottomLabel's parent is the hidden bar added in SetupLayout, so this needs
            // SetupLayout to have run first.
            if (Intent.SelectedRegion != null)
            {
                ((BottomLabel.Parent as Xamarin.Forms.View)).IsVisible = true;
                BottomLabel.Text = Intent.SelectedRegion.Name;
            }
        }

        protected override async Task LoadPageAsync ()
        {
            // A null RegionIds filter means all regions; otherwise the single selected region's id
            // is sent as a string.
            Response response = await new DirectoriesController ().IndexAsync (new Request () {
                UnifiedSorting = new Request.UnifiedSortingHash() {
                    Name = true
                },
                UnifiedFilters = new Request.UnifiedFiltersHash() {
                    Fulltext = SearchBar.Text?.Trim(),
                    RegionIds = Intent.SelectedRegion == null ? null : new List<string>() {  Intent.SelectedRegion.Id.ToString() }

                }
            });

            SetItemsSource (response.Directories);
        }

        protected virtual void SetItemsSource(IEnumerable<Show> items)
        {
            var groupedItems = new List<Show[]>();

            // The items are split into rows of ColumnsInCell, with the last row possibly shorter.
            // For example, 5 clubs with 2 columns give rows of 2, 2 and 1. An empty result gives
            // no rows.
            while (items.Any())
            {
                groupedItems.Add(items.Take(ColumnsInCell).ToArray());
                items = items.Skip(ColumnsInCell);
            }
            
            ListView.ItemsSource = groupedItems;
        }

        public void OnItemSelected(object item)
        {
            // The same intent object is passed on, so the details page also sees the
            // SelectedRegion set by the regions page.
            Intent.SelectedClub = item as Show;
            new PushNavigationCommand<DirectoryClubDetails>(Navigation, page => page.SetIntent(Intent)).Execute(null);
        }
    }
}
