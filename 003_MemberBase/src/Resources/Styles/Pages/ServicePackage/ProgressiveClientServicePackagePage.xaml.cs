/*
 * Backs a Xamarin.Forms resource dictionary whose entries are defined in paired XAML.
 */
namespace Member.Base.Resources.Styles.Pages.ServicePackage
{
	public partial class ProgressiveClientServicePackagePage : Xamarin.Forms.ResourceDictionary
	{
		public ProgressiveClientServicePackagePage()
		{
			// Loads the XAML-defined resources into this dictionary.
			this.InitializeComponent();
		}
	}
}
