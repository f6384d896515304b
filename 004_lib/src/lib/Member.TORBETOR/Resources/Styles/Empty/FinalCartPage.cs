/*
 * Resource dictionary with no entries, contributing no styles.
 */
using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    public class FinalCartPage : ResourceDictionary
    {

    }
}
