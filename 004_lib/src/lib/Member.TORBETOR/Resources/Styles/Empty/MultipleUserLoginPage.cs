using Member.Base.Pages.Auth;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Multiple user login page.
    /// </summary>
    public class MultipleUserLoginPage : ResourceDictionary
    {
    }
}
