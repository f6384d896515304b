/*
 * Backs a XAML resource dictionary; constructing it runs InitializeComponent to load the entries
 * its markup declares.
 */
using App.Platform.Forms.Controls;
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages.Settings
{
    public partial class SettingsProfilePage : ResourceDictionary
    {
        public SettingsProfilePage()
        {
            InitializeComponent();
        }
    }
}
