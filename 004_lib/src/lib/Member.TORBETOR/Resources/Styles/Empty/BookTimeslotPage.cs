using Member.Base.Pages.Schedule;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Book timeslot page.
    /// </summary>
    public class BookTimeslotPage : ResourceDictionary
    {
    }
}
