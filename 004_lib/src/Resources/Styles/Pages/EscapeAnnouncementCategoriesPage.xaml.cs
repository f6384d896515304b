/*
 * Code-behind for a resource dictionary of styles; the constructor calls InitializeComponent,
 * which loads the entries declared in the XAML file named by XamlFilePath.
 */
using Member.Base.Pages.Announcement;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages
{
    [XamlFilePath("Resources/Styles/Pages/EscapeAnnouncementCategoriesPage.xaml")]
    public partial class EscapeAnnouncementCategoriesPage : ResourceDictionary
    {
        public EscapeAnnouncementCategoriesPage()
        {
            InitializeComponent();
        }
    }
}
