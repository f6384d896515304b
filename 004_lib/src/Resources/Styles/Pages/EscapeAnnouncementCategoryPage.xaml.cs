/*
 * Code-behind for a style resource dictionary; InitializeComponent in the constructor fills it
 * from the XAML file that XamlFilePath names, so nothing is available before construction.
 */
using Member.Base.Pages.Announcement;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages
{
    [XamlFilePath("Resources/Styles/Pages/EscapeAnnouncementCategoryPage.xaml")]
    public partial class EscapeAnnouncementCategoryPage : ResourceDictionary
    {
        public EscapeAnnouncementCategoryPage()
        {
            InitializeComponent();
        }
    }
}
