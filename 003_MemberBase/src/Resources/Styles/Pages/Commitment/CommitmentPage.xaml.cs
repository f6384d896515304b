/*
 * Code-behind completing the page class generated from its XAML markup.
 */
namespace Member.Base.Resources.Styles.Pages.Commitment
{
    public partial class CommitmentPage
    {
        public CommitmentPage()
        {
            // Without this call, the controls declared in the markup are never created.
            this.InitializeComponent();
        }
    }
}
