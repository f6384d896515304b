/*
 * Code-behind for a resource dictionary whose entries are defined in XAML.
 */
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages.ServicePackage
{
	public partial class TrainerServicePackagesPage : ResourceDictionary
	{
		public TrainerServicePackagesPage()
		{
			// Loads the paired XAML's resources into this dictionary.
			InitializeComponent();
		}
	}
}
