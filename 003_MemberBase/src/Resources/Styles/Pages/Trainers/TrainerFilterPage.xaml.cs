/*
 * Code-behind whose constructor only loads the page's XAML-declared elements through the generated
 * InitializeComponent.
 */
namespace Member.Base.Resources.Styles.Pages.Trainers
{
    public partial class TrainerFilterPage
    {
        public TrainerFilterPage () => InitializeComponent ();
    }
}
