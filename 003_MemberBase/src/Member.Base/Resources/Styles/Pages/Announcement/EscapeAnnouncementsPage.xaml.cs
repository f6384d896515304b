/*
 * Style dictionary whose constructor loads its XAML-defined resources.
 */
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages.Announcement
{
	public partial class EscapeAnnouncementsPage : ResourceDictionary
	{
		public EscapeAnnouncementsPage()
		{
			InitializeComponent();
		}
	}
}
