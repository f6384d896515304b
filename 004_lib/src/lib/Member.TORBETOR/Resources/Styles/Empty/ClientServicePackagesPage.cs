using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Client service packages page.
    /// </summary>
    public class ClientServicePackagesPage : ResourceDictionary
    {
    }
}
