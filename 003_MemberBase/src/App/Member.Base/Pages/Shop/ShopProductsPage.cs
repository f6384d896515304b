/*
 * Shows the products of the selected shop category as a grid: each list row holds up to
 * `ColumnsInCell` products. The first load fetches active products for the category and caches
 * them. Later loads reuse the cache and only reapply the search text and starred filter. Selecting
 * a product stores it in `ShopIntent` and pushes the detail page with the same intent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Member.Base.Api.Models.ContentProviderProducts.Index;
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Api.Controllers.Shop.Products;
using Xamarin.Forms;
using App.Platform.Ioc;

namespace Member.Base.Pages.Shop
{
    [Provides(typeof(ShopProductsPage))]
    public class ShopProductsPage : BaseShopPage, IGridListPage
    {
        /// <summary>
        /// Null until the first successful fetch. After that it holds the unfiltered list that
        /// `SetItemsSource` filters.
        /// </summary>
        List<Api.Models.Serialize.ContentProviderProduct.Index> _products;

        protected override void SetupControls()
        {
            base.SetupControls();

            ListView.ItemTemplate = new DataTemplate(() =>
                new ShopProductCell(ColumnsInCell));

            // Rows are square cells plus 80 for the text. For example, `DeviceWidth` 360 with 2
            // columns gives 180-wide squares and a row height of 260.
            int squareSize = (int)(DeviceWidth / ColumnsInCell);

            ListView.RowHeight = squareSize + 80;

            // Clears the selection right away so no row stays highlighted. Product taps are
            // handled through `OnItemSelected`.
            ListView.ItemSelected += (sender, e) =>
            {
                ListView.SelectedItem = null;
            };
        }

        protected override void SetupListViewHeader()
        {
            SearchBar.Placeholder = Localization.ShopProductsPage.SearhPlaceholder;
            ListView.Header = SearchBar;
        }

        protected override async System.Threading.Tasks.Task LoadPageAsync()
        {
            // After the first fetch, no request is made again; only the current filters are
            // reapplied.
            if (_products != null)
            {
                SetItemsSource();
                return;
            }

            Title = ShopIntent.SelectedCategory.Name;

            var controller = new ContentProviderProductsController();
            var response = await controller.IndexAsync(new Request()
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Inactive = false,
                    CategoryIds = new System.Collections.Generic.List<string>
                    {
                        ShopIntent.SelectedCategory.Id.ToString()
                    }
                }
            });

            // On failure `_products` stays null, so the next load tries the request again.
            if (response.StatusCode != App.Platform.Api.StatusCode.Success)
            {
                OnPageFailed();
                return;
            }

            _products = response.ContentProviderProducts;
            SetItemsSource();
        }

        public void OnItemSelected(object item)
        {
            // The `as` cast leaves `SelectedItem` null if the item is not a product index.
            ShopIntent.SelectedItem = item as Api.Models.Serialize.ContentProviderProduct.Index;
            var navigationCommand = new PushNavigationCommand<ShopProductDetailPage>(
                Navigation, (p) => p.SetIntent(Intent));

            navigationCommand?.Execute(null);
        }

        void SetItemsSource()
        {
            var pattern = SearchBar.Text?.Trim();

            // Matches by word prefix, ignoring case. For "Red Wine", the pattern "wi" matches but
            // "ine" does not.
            var result =
                string.IsNullOrWhiteSpace(pattern)
                ? _products
                : _products.Where(x => x.Name.Split(' ').Any(y => y.StartsWith(pattern, StringComparison.OrdinalIgnoreCase))).ToList();

            if (ShowStarred.GetValueOrDefault())
                result = result.Where(x => x.Starred).ToList();

            // Splits the result into rows of `ColumnsInCell`. For example, 5 products in 2 columns
            // give [a,b], [c,d], [e]. The loop ends when `Skip` leaves nothing.
            var clients = result.Take(ColumnsInCell);
            var chunkedClients = new List<Api.Models.Serialize.ContentProviderProduct.Index[]>();

            while (clients.Any())
            {
                chunkedClients.Add(clients.ToArray());
                clients = result.Skip(chunkedClients.Count * ColumnsInCell).Take(ColumnsInCell);
            }

            ListView.ItemsSource = chunkedClients;
        }
    }
}
