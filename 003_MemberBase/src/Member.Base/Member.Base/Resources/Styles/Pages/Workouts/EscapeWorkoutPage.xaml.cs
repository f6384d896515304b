/*
 * Code-behind for a Xamarin.Forms resource dictionary whose entries come from its paired XAML.
 */
namespace Member.Base.Resources.Styles.Pages.Workouts
{
    public partial class EscapeWorkoutPage : global::Xamarin.Forms.ResourceDictionary
    {
        
        public EscapeWorkoutPage()
        {
            // Loads the XAML-defined resources; skipping it leaves the dictionary empty.
            InitializeComponent();
        }
    }
}
