using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Settings
{
	public partial class SettingsPermissionsPage : global::Xamarin.Forms.ResourceDictionary
	{
		public SettingsPermissionsPage()
		{
			InitializeComponent ();

		}
	}
}
