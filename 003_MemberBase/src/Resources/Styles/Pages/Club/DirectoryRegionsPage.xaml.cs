/*
 * Code-behind for a resource dictionary whose entries are loaded from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Club
{
	public partial class DirectoryRegionsPage : ResourceDictionary
	{
		public DirectoryRegionsPage()
		{
			InitializeComponent();
		}
	}
}
