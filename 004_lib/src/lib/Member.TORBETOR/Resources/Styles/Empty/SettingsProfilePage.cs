using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Settings profile page.
    /// </summary>
    public class SettingsProfilePage : ResourceDictionary
    {

    }
}
