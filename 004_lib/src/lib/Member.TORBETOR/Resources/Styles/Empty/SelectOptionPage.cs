using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Select option page.
    /// </summary>
    public class SelectOptionPage : ResourceDictionary
    {
    }
}
