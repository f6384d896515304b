/*
 * Code-behind for a Xamarin.Forms resource dictionary, filled from its paired XAML by
 * InitializeComponent.
 */
namespace Member.Base.Resources.Styles.Pages.Home
{
    public partial class ProgressiveHomePage : Xamarin.Forms.ResourceDictionary
    {
        public ProgressiveHomePage()
        {
            InitializeComponent();
        }
    }
}
