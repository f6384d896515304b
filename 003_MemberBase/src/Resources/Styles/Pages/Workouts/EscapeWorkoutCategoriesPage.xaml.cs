/*
 * Code-behind for a resource dictionary whose entries are defined in paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Workouts {

    public partial class EscapeWorkoutCategoriesPage : ResourceDictionary {

        public EscapeWorkoutCategoriesPage() {
            // Loads the paired XAML into this dictionary; skipping it leaves the dictionary empty.
            this.InitializeComponent();
        }
    }
}
