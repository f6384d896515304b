/*
 * Code-behind for a resource dictionary whose entries are defined in XAML.
 */
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages.Menu
{
    public partial class ExpandableMenuPage : ResourceDictionary
    {
        public ExpandableMenuPage()
        {
            // Fills the dictionary from its paired XAML markup.
            InitializeComponent();
        }
    }
}
