using Member.Base.Pages.Workouts;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Preview exercises page.
    /// </summary>
    public class MatrixPreviewExercisesPage : ResourceDictionary
    {
    }
}
