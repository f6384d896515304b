/*
 * Xamarin.Forms resource dictionary whose XAML-defined resources load when it is constructed.
 */
namespace Member.Base.Resources.Styles.Pages.ServicePackage
{
    public partial class ClientServicePackagesPage : global::Xamarin.Forms.ResourceDictionary
    {
        
        public ClientServicePackagesPage()
        {
            // Loads the paired XAML; without this call its resources are never added.
            this.InitializeComponent();
        }
    }
}
