using Member.Base.Pages.Schedule;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Timeslots page.
    /// </summary>
    public class TimeslotsPage : ResourceDictionary
    {
    }
}
