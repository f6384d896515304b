using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Settings permissions page.
    /// </summary>
    public class SettingsPermissionsPage : ResourceDictionary
    {

    }
}
