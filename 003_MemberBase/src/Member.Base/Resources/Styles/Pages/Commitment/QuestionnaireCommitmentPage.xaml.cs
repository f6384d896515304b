/*
 * Code-behind for a Xamarin.Forms resource dictionary whose styles are defined in the linked XAML
 * file.
 */
using Xamarin.Forms.Xaml;
namespace Member.Base.Resources.Styles.Pages.Commitment {
    [XamlFilePath("Resources/Styles/Pages/Commitment/QuestionnaireCommitmentPage.xaml")]
    public partial class QuestionnaireCommitmentPage : global::Xamarin.Forms.ResourceDictionary {
        public QuestionnaireCommitmentPage() {
            // Loads the XAML-defined resources; without this call the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
