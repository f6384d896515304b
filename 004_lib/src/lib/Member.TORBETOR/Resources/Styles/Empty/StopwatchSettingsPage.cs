using Member.Base.Pages.Workouts;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Stopwatch settings page.
    /// </summary>
    public class StopwatchSettingsPage : ResourceDictionary
    {
    }
}
