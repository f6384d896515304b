using App.Platform.Forms.Controls;
using Member.Base.Resources.Styles.Controls;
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
