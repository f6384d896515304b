/*
 * Code-behind that loads a Xamarin.Forms resource dictionary from its paired XAML.
 */
namespace Member.Base.Resources.Styles.Pages.Shop
{
    public partial class ShopProductsPage : Xamarin.Forms.ResourceDictionary
    {
        /// <summary>
        /// Without InitializeComponent the dictionary would stay empty.
        /// </summary>
        public ShopProductsPage() => InitializeComponent();
    }
}
