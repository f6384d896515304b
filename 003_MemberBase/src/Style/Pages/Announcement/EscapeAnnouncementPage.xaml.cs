/*
 * Code-behind for a XAML resource dictionary; its constructor fills it from the markup.
 */
namespace Member.Base.Resources.Styles.Pages.Announcement
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	public partial class EscapeAnnouncementPage : global::Xamarin.Forms.ResourceDictionary
	{
		public EscapeAnnouncementPage()
		{
			// Parses the paired XAML and adds its entries to this dictionary.
			this.InitializeComponent();
		}
	}
}
