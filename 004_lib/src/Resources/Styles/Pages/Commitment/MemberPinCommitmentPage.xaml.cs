/*
 * Code-behind for a style resource dictionary; constructing it runs InitializeComponent, which
 * fills the dictionary from the XAML file named by XamlFilePath.
 */
using Member.Base.Pages.Commitment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.TORBETOR.Resources.Styles.Pages.Commitment
{
    [XamlFilePath("Resources/Styles/Pages/Commitment/MemberPinCommitmentPage.xaml")]
    public partial class MemberPinCommitmentPage: ResourceDictionary
    {
        public MemberPinCommitmentPage()
        {
            InitializeComponent();
        }
    }
}
