using Member.Base.Pages.Trainers;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Trainer activities page.
    /// </summary>
    public class TrainerActivitiesPage : ResourceDictionary
    {
    }
}
