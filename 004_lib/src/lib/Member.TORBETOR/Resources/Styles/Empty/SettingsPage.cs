using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Settings page.
    /// </summary>
    public class SettingsPage : ResourceDictionary
    {
    }
}
