/*
 * XAML-backed resource dictionary; constructing it loads the resources declared in its markup.
 */
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages.Workouts
{
    public partial class EscapeWorkoutLandingPage : ResourceDictionary
    {
        public EscapeWorkoutLandingPage()
        {
            // Without this call the markup's resources never enter the dictionary.
            InitializeComponent();
        }
    }
}
