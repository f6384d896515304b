/*
 * Code-behind for a compiled XAML resource dictionary holding page styles.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Club
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DirectoryClubDetails : ResourceDictionary
	{
		public DirectoryClubDetails()
		{
			// Loads the XAML-defined resources; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
