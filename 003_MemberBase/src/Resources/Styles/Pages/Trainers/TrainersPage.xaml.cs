/*
 * Partial page class whose constructor does nothing beyond building the XAML-defined layout via
 * InitializeComponent.
 */
namespace Member.Base.Resources.Styles.Pages.Trainers
{
    public partial class TrainersPage
    {
        public TrainersPage () => InitializeComponent ();
    }
}
