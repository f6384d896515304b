using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Social page.
    /// </summary>
    public class SocialPage : ResourceDictionary
    {
    }
}
