/*
 * Code-behind for a resource dictionary of styles; the constructor calls InitializeComponent so
 * the entries declared in the XAML file named by XamlFilePath are loaded.
 */
using Member.Base.Pages.Commitment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages.Commitment
{
    [XamlFilePath("Resources/Styles/Pages/Commitment/ChangeTemporaryPasswordCommitmentPage.xaml")]
    public partial class ChangeTemporaryPasswordCommitmentPage : ResourceDictionary
    {
        public ChangeTemporaryPasswordCommitmentPage()
        {
            InitializeComponent();
        }
    }
}
