using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Edit credit card page.
    /// </summary>
    public class EditCreditCardPage : ResourceDictionary
    {
    }
}
