/*
 * Code-behind whose constructor fills this resource dictionary from its paired XAML markup.
 */
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages.Shop {
    /// <summary>
    /// Cart Page
    /// </summary>
    public partial class CartPage : ResourceDictionary {

        public CartPage() {
            // Loads the XAML-declared resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
