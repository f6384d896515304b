using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Billing settings page.
    /// </summary>
    public class SettingsBillingPage : ResourceDictionary
    {
    }
}
