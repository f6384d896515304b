using Member.Base.Pages.Trainers;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Service page.
    /// </summary>
    public class ServicePage : ResourceDictionary
    {
    }
}
