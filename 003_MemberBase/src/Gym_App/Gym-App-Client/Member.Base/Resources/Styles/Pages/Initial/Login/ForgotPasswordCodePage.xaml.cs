/*
 * Code-behind for a XAML resource dictionary whose constructor loads its markup-declared resources
 * through InitializeComponent.
 */
using Xamarin.Forms;
using App.Platform.Forms.Controls;

namespace Member.Base.Resources.Styles.Pages.Initial.Login
{
    public partial class ForgotPasswordCodePage : ResourceDictionary
	{
        public ForgotPasswordCodePage()
        {
            InitializeComponent();
        }
    }
}
