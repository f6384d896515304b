/*
 * Resource dictionary of styles backed by the XAML file named in XamlFilePath; the constructor
 * loads that markup through InitializeComponent.
 */
using Member.Base.Pages.Commitment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages.Commitment
{
    [XamlFilePath("Resources/Styles/Pages/Commitment/CommitmentPage.xaml")]
    public partial class CommitmentPage : ResourceDictionary
    {
        public CommitmentPage()
        {
            InitializeComponent();
        }
    }
}
