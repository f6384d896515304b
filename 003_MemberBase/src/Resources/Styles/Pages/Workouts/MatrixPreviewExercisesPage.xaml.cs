/*
 * Backs a XAML resource dictionary; constructing it loads the resources declared in markup.
 */
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages.Workouts
{
    public partial class MatrixPreviewExercisesPage : ResourceDictionary
    {
        public MatrixPreviewExercisesPage()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
