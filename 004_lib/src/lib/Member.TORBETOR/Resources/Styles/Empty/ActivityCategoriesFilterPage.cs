using Member.Base.Pages.Trainers;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Activity categories filter page.
    /// </summary>
    public class ActivityCategoriesFilterPage : ResourceDictionary
    {
    }
}
