/*
 * Code-behind for a style resource dictionary; the constructor loads the entries declared in the
 * XAML file named by XamlFilePath.
 */
using Member.Base.Pages.Schedule;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages.Schedule
{
    [XamlFilePath("Resources/Styles/Pages/Schedule/BaseSchedulePage.xaml")]
    public partial class BaseSchedulePage: ResourceDictionary
    {
        public BaseSchedulePage()
        {
            InitializeComponent();
        }
    }
}
