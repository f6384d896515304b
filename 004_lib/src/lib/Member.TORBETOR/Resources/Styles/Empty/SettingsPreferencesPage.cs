using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Settings preferences page.
    /// </summary>
    public class SettingsPreferencesPage : ResourceDictionary
    {

    }
}
