/*
 * Backs a XAML-defined style resource dictionary, whose constructor loads the XAML entries into
 * it.
 */
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Services {
    [XamlFilePath("Resources/Styles/Pages/Services/ActivityCategoriesFilterPage.xaml")]
    public partial class ActivityCategoriesFilterPage : global::Xamarin.Forms.ResourceDictionary {
        public ActivityCategoriesFilterPage() {
            // Loads the XAML resources into this dictionary; without it the dictionary stays
            // empty.
            this.InitializeComponent();
        }
    }
}
