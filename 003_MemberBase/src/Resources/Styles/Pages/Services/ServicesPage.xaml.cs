/*
 * Code-behind for the ServicesPage XAML markup, whose layout is loaded when the page is
 * constructed.
 */
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Services
{
    [XamlFilePath("Resources/Styles/Pages/Services/ServicesPage.xaml")]
    public partial class ServicesPage
    {
        public ServicesPage()
        {
            InitializeComponent();
        }
    }
}
