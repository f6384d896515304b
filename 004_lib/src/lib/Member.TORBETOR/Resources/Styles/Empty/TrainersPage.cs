using Member.Base.Pages.Trainers;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Trainers page.
    /// </summary>
    public class TrainersPage : ResourceDictionary
    {
    }
}
