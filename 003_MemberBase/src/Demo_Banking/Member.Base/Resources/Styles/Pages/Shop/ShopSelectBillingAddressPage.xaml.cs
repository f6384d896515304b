/*
 * Resource dictionary filled from its paired XAML, compiled at build time and loaded by the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Shop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShopSelectBillingAddressPage : ResourceDictionary
    {
        public ShopSelectBillingAddressPage()
        {
            // Without this call the dictionary holds none of the XAML-declared entries.
            InitializeComponent();
        }
    }
}
