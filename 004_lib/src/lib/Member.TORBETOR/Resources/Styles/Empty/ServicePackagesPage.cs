using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Service packages page.
    /// </summary>
    public class ServicePackagesPage : ResourceDictionary
    {
    }
}
