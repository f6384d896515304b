using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Locations page.
    /// </summary>
    public class LocationsPage : ResourceDictionary
    {
    }
}
