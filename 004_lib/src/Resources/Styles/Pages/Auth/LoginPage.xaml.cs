/*
 * Code-behind for a style resource dictionary whose entries come from the linked XAML file, loaded
 * by InitializeComponent.
 */
using Member.Base.Pages.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Member.TORBETOR.Resources.Styles.Pages.Auth
{
    [XamlFilePath("Resources/Styles/Pages/Auth/LoginPage.xaml")]
    public partial class LoginPage : ResourceDictionary
    {
        public LoginPage()
        {
            InitializeComponent();
        }
    }
}
