using Member.Base.Pages.Trainers;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Trainer service packages page.
    /// </summary>
    public class TrainerServicePackagesPage : ResourceDictionary
    {
    }
}
