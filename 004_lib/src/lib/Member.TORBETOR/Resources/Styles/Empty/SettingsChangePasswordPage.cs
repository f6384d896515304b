using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Settings change password page.
    /// </summary>
    public class SettingsChangePasswordPage : ResourceDictionary
    {
    }
}
