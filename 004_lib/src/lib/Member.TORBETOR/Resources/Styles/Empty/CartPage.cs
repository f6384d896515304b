/*
 * Empty subclass of the base shop page, adding no behavior.
 */
using Member.Base.Pages.Shop;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    public class CartPage : Base.Pages.Shop.BaseShopPage
    {

    }
}
