using Member.Base.Pages.Workouts;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Video workout page.
    /// </summary>
    public class VideoWorkoutPage : ResourceDictionary
    {
    }
}
