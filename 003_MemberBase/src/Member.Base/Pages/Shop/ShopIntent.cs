/*
 * Carries shop state between pages: the chosen category, the chosen product, and Goods, an
 * observable list of products that BaseShopPage treats as the cart and watches for changes.
 */
using App.Platform.Forms.Pages;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Member.Base.Commands;
using PanCardView.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.Base.Pages.Shop
{
    public class ShopIntent : EmptyIntent
    {
        public Api.Models.Serialize.ContentProviderCategory.Index SelectedCategory { get; set; }
        public Index SelectedItem { get; set; }
        public ObservableCollection<Index> Goods { get; } = new ObservableCollection<Index>();
    }
}
