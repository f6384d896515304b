/*
 * Code-behind for a resource dictionary of styles; constructing it calls InitializeComponent,
 * which loads the entries from the XAML file named by XamlFilePath.
 */
using Member.Base.Pages.Workouts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages
{
    [XamlFilePath("Resources/Styles/Pages/Workouts/EscapeWorkoutCategoriesPage.xaml")]
    public partial class EscapeWorkoutCategoriesPage : ResourceDictionary
    {
        public EscapeWorkoutCategoriesPage()
        {
            InitializeComponent();
        }
    }
}
