/*
 * Code-behind for a XAML resource dictionary; its constructor loads the markup.
 */
namespace Member.Base.Resources.Styles.Pages.Auth
{
    public partial class JoinSuccessPage : Xamarin.Forms.ResourceDictionary
    {
        public JoinSuccessPage()
        {
            InitializeComponent();
        }
    }
}
