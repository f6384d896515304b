/*
 * Style resource dictionary whose contents are declared in the XAML file named by XamlFilePath and
 * loaded by InitializeComponent in the constructor.
 */
using Member.Base.Pages.Commitment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages.Commitment
{
    [XamlFilePath("Resources/Styles/Pages/Commitment/WebViewCommitmentPage.xaml")]
    public partial class WebViewCommitmentPage : ResourceDictionary
    {
        public WebViewCommitmentPage()
        {
            InitializeComponent();
        }
    }
}
