using Member.Base.Pages.Trainers;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Preview page.
    /// </summary>
    public class PreviewPage : ResourceDictionary
    {
    }
}
