/*
 * Resource dictionary of styles whose entries are declared in the XAML file named by XamlFilePath
 * and loaded by InitializeComponent.
 */
using Member.Base.Pages.Menu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages.Menu
{
    [XamlFilePath("Resources/Styles/Pages/Menu/ExpandableMenuPage.xaml")]
    public partial class ExpandableMenuPage : ResourceDictionary
    {
        public ExpandableMenuPage()
        {
            InitializeComponent();
        }
    }
}
