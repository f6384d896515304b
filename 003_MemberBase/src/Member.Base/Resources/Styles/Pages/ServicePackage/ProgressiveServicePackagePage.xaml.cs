/*
 * Defines a resource dictionary whose entries are loaded from the XAML file named in the
 * attribute.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Member.Base.Resources.Styles.Pages.ServicePackage
{
    [XamlFilePath("Resources/Styles/Pages/ServicePackage/ProgressiveServicePackagePage.xaml")]
    public partial class ProgressiveServicePackagePage : ResourceDictionary
    {
        public ProgressiveServicePackagePage()
        {
            // Without this call, the XAML is never loaded and the dictionary stays empty.
            InitializeComponent();
        }
    }
}
