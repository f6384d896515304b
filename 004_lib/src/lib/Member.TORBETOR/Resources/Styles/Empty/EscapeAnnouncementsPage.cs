/*
 * Resource dictionary with no entries; it adds no styles.
 */
using Member.Base.Pages.Announcement;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    public class EscapeAnnouncementsPage : ResourceDictionary
    {
    }
}
