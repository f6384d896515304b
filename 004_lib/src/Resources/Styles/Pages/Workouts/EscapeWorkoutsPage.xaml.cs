/*
 * Code-behind for a style resource dictionary; InitializeComponent in the constructor loads the
 * entries declared in the XAML file named by XamlFilePath.
 */
using Member.Base.Pages.Workouts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages
{
    [XamlFilePath("Resources/Styles/Pages/Workouts/EscapeWorkoutsPage.xaml")]
    public partial class EscapeWorkoutsPage : ResourceDictionary
    {
        public EscapeWorkoutsPage()
        {
            InitializeComponent();
        }
    }
}
