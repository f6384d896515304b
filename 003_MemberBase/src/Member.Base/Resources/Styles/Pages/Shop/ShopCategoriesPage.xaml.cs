/*
 * Code-behind for a Xamarin.Forms resource dictionary whose entries come from its paired XAML
 * file.
 */
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Shop {
    [XamlFilePath("Resources/Styles/Pages/Shop/ShopCategoriesPage.xaml")]
    public partial class ShopCategoriesPage : Xamarin.Forms.ResourceDictionary {
        public ShopCategoriesPage() {
            // Fills this dictionary from that XAML; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
