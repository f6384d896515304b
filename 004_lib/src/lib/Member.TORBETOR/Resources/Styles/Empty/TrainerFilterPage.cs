using Member.Base.Pages.Trainers;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Trainer filter page.
    /// </summary>
    public class TrainerFilterPage : ResourceDictionary
    {
    }
}
