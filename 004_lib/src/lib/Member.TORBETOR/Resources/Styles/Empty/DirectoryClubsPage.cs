using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Directory clubs page.
    /// </summary>
    public class DirectoryClubsPage : ResourceDictionary
    {
    }
}
