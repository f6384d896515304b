/*
 * Code-behind for a XAML resource dictionary whose entries load at construction.
 */
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages.ServicePackage
{
    public partial class ServicePackagesPage : ResourceDictionary
    {
        public ServicePackagesPage()
        {
            // Loads the paired XAML markup; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
