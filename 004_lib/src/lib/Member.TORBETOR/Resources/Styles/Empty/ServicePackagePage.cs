using Member.Base.Pages.Trainers;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Service package page.
    /// </summary>
    public class ServicePackagePage : ResourceDictionary
    {
    }
}
