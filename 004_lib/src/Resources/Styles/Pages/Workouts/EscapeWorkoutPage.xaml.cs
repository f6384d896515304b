/*
 * Style resource dictionary filled at construction by InitializeComponent from the XAML file that
 * XamlFilePath names.
 */
using Member.Base.Pages.Workouts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages.Workouts
{
    [XamlFilePath("Resources/Styles/Pages/Workouts/EscapeWorkoutPage.xaml")]
    public partial class EscapeWorkoutPage : ResourceDictionary
    {
        public EscapeWorkoutPage()
        {
            InitializeComponent();
        }
    }
}
