/*
 * Code-behind for a XAML resource dictionary whose entries come from the paired XAML file.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Workouts
{
    [XamlFilePath("Resources/Styles/Pages/Workouts/VideoWorkoutPage.xaml")]
    public partial class VideoWorkoutPage : ResourceDictionary
    {
        public VideoWorkoutPage()
        {
            // Loads the XAML entries into this dictionary; without this call it stays empty.
            this.InitializeComponent();
        }
    }
}
