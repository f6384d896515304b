// Custom namespaces
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App.Platform;
using App.Platform.Forms;
using App.Platform.Forms.Controls;

namespace Member.Base.Resources.Styles.Pages.Settings
{
    public partial class SettingsBillingPage : ResourceDictionary
    {
        // Constructor
        public SettingsBillingPage()
        {
            // Initialize
            InitializeComponent();
        }
    }
}
