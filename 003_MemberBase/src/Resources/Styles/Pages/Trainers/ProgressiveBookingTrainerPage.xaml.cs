/*
 * Code-behind for a resource dictionary whose entries are defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Trainers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressiveBookingTrainerPage : ResourceDictionary
    {
        public ProgressiveBookingTrainerPage()
        {
            // Loads the XAML-declared resources into this dictionary; without this call it stays
            // empty.
            InitializeComponent();
        }
    }
}
