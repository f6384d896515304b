/*
 * Code-behind for a XAML resource dictionary, whose constructor loads the resources declared in
 * its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Member.Base.Resources.Styles.Pages.Settings
{
    public partial class SettingsPage : ResourceDictionary
    {
        public SettingsPage()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
