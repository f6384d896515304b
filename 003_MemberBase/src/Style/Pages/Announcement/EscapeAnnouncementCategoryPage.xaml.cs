/*
 * Code-behind for a XAML-defined resource dictionary; despite the name, it is not a page.
 */
namespace Member.Base.Resources.Styles.Pages.Announcement
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	public partial class EscapeAnnouncementCategoryPage : global::Xamarin.Forms.ResourceDictionary
	{
		public EscapeAnnouncementCategoryPage()
		{
			// Loads the resources declared in the XAML; without this call the dictionary stays
			// empty.
			this.InitializeComponent();
		}
	}
}
