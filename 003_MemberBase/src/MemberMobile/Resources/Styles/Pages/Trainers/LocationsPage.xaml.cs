/*
 * Code-behind for a XAML resource dictionary; construction only loads its declared resources.
 */
using App.Platform.Forms.Controls;
using Xamarin.Forms;
using AppLayout = App.Platform.Forms.AppLayout;

namespace Member.Base.Resources.Styles.Pages.Trainers
{
    public partial class LocationsPage : ResourceDictionary
    {
        public LocationsPage()
        {
            // Without this call, the XAML entries never reach the dictionary.
            InitializeComponent();
        }
    }
}
