/*
 * Shows the product categories of the selected Type as a grid. The grid is built as list rows of
 * ColumnsInCell categories each, with a search bar as the list header. The first successful load
 * fetches categories from the server, keeps only those with products and caches them. Later loads
 * reuse the cache and only reapply the search and starred filters. Selecting a category stores it
 * on ShopIntent and pushes the products page with that intent.
 */
using Member.Base.Api.Controllers.Shop.Products;
using Member.Base.Api.Models.ContentProviderCategories.Index;
using ContentProviderCategory = Member.Base.Api.Models.Serialize.ContentProviderCategory;
using Member.Base.Cells;
using Member.Base.Commands;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Api;
using App.Platform.Forms.Controls;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static Member.Base.Api.Models.ContentProviderCategories.Index.Request.UnifiedFiltersHash;

namespace Member.Base.Pages.Shop
{
    [Provides(typeof(ShopCategoriesPage))]
    public class ShopCategoriesPage : BaseShopPage, IGridListPage
    {
        List<ContentProviderCategory.Index> _categories;

        public TypeEnum Type { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            ListView.ItemTemplate = new DataTemplate(()=> new ShopCategoryCell(ColumnsInCell));
            // Rows are as tall as one column is wide, which makes the cells square: a width of 360
            // with 3 columns gives 120.
            var rowHeight = (int) (DeviceWidth / ColumnsInCell);
            ListView.RowHeight = rowHeight;

            // Clearing the selection at once keeps rows from staying highlighted.
            ListView.ItemSelected += (sender, e) => ListView.SelectedItem = null;
        }

        protected override void SetupListViewHeader()
        {
            SearchBar.Placeholder = Localization.ShopCategoriesPage.SearhPlaceholder;
            ListView.Header = SearchBar;
        }

        protected override async Task LoadPageAsync()
        {
            // A failed request leaves the cache null, so the next load tries the request again.
            if (_categories != null)
            {
                SetItemsSource();
                return;
            }

            var response = await new ContentProviderCategoriesController().IndexAsync(new Request
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Type = Type,
                },
            });


            if (response.StatusCode != StatusCode.Ok)
            {
                OnPageFailed();
                return;
            }

            // Null data becomes an empty list, so the cache is still set and later loads never
            // fetch again.
            _categories = response.Data?.Where(x => x.ProductsCount > 0).ToList()
                ?? new List<ContentProviderCategory.Index>();
               
            SetItemsSource();
        }

        public void OnItemSelected(object item)
        {
            ShopIntent.SelectedCategory = item as ContentProviderCategory.Index;
			new PushNavigationCommand<ShopProductsPage>(Navigation, page => page.SetIntent(ShopIntent))?.Execute(null);
        }

        void SetItemsSource()
        {
            var pattern = SearchBar.Text?.Trim();
            // A category matches when any space-separated word of its name starts with the
            // pattern, ignoring case. "gar" matches "Home Garden", but "arden" does not.
            var items = string.IsNullOrWhiteSpace(pattern)
                ? _categories
                : _categories.Where(x => x.Name.Split(' ').Any(y => y.StartsWith(pattern, System.StringComparison.OrdinalIgnoreCase))).ToList();

            if(ShowStarred == true)
                items = items.Where(x => x.Starred == true).ToList();

            // Items are cut into rows of ColumnsInCell: 7 items with 3 columns give rows of 3, 3
            // and 1.
            var firstRow = items.Take(ColumnsInCell);

            var rows = new List<ContentProviderCategory.Index[]>();

            while(firstRow.Any())
            {
                rows.Add(firstRow.ToArray());
                firstRow = items.Skip(rows.Count * ColumnsInCell).Take(ColumnsInCell);
            }

            ListView.ItemsSource = rows;
        }
    }
}
