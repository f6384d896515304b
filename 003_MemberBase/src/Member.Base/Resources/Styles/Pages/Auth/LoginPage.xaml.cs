/*
 * Code-behind for a XAML-compiled resource dictionary that loads its resources when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ResourceDictionary
    {
        public LoginPage()
        {
            // Loads the resources declared in XAML; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
