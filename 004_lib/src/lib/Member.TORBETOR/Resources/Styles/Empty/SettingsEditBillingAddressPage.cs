using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Settings edit billing address page.
    /// </summary>
    public class SettingsEditBillingAddressPage : ResourceDictionary
    {

    }
}
