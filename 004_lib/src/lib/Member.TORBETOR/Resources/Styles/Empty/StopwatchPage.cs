using Member.Base.Pages.Workouts;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Stopwatch page.
    /// </summary>
    public class StopwatchPage : ResourceDictionary
    {
    }
}
