using Member.Base.Pages.Workouts;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Preview exercise page.
    /// </summary>
    public class PreviewExercisePage : ResourceDictionary
    {
    }
}
