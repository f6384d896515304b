using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// CookieWebView page.
    /// </summary>
    public class CookieWebViewPage : ResourceDictionary
    {
    }
}
