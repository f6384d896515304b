using Member.Base.Pages.Schedule;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// BookingTrainers page.
    /// </summary>
    public class BookingTrainersPage : ResourceDictionary
    {
    }
}
