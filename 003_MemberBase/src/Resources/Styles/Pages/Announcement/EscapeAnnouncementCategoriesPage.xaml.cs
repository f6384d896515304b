/*
 * Code-behind for a resource dictionary whose entries are declared in paired XAML.
 */
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages.Announcement
{
    public partial class EscapeAnnouncementCategoriesPage : ResourceDictionary
    {
        public EscapeAnnouncementCategoriesPage()
        {
            // Loads the XAML-declared entries into this dictionary.
            InitializeComponent();
        }
    }
}
