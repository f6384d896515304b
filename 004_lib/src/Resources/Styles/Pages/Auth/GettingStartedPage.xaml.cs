/*
 * Code-behind for a XAML resource dictionary of styles; InitializeComponent loads the entries
 * declared in the XAML file named by XamlFilePath.
 */
using Member.Base.Pages.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Member.TORBETOR.Resources.Styles.Pages.Auth
{
    [XamlFilePath("Resources/Styles/Pages/Auth/GettingStartedPage.xaml")]
    public partial class GettingStartedPage : ResourceDictionary
    {
        public GettingStartedPage()
        {
            InitializeComponent();
        }
    }
}
