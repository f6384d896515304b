/*
 * Code-behind for a resource dictionary whose entries are defined in the linked XAML file.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Settings
{
	[XamlFilePath("Resources/Styles/Pages/Settings/SettingsEditBillingAddressPage.xaml")]
	public partial class SettingsEditBillingAddressPage : ResourceDictionary
	{
		public SettingsEditBillingAddressPage()
		{
			// Loads the XAML-declared entries; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
