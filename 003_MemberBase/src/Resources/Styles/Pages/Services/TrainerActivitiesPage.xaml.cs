/*
 * Code-behind for the TrainerActivitiesPage XAML markup.
 */
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Services
{
    [XamlFilePath("Resources/Styles/Pages/Services/TrainerActivitiesPage.xaml")]
    public partial class TrainerActivitiesPage
    {
        public TrainerActivitiesPage()
        {
            // Loads the layout from the XAML markup; elements named in that markup are set only by
            // this call.
            InitializeComponent();
        }
    }
}
