using Member.Base.Pages.Schedule;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Alert page.
    /// </summary>
    public class AlertPage: ResourceDictionary
    {

    }
}
