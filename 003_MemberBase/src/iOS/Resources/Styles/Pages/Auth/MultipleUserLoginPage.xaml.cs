/*
 * Backs a XAML resource dictionary; constructing it loads the resources declared in the linked
 * XAML file.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Auth
{
	[XamlFilePath("Resources/Styles/Pages/Auth/MultipleUserLoginPage.xaml")]
    public partial class MultipleUserLoginPage : ResourceDictionary
    {
        public MultipleUserLoginPage()
		{
			// Fills this dictionary from its XAML markup; without this call no declared resources
			// are added.
			InitializeComponent();
		}
    }
}
