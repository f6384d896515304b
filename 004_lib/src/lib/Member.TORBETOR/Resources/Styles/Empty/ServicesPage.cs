using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Services page.
    /// </summary>
    public class ServicesPage : ResourceDictionary
    {
    }
}
