using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Directory club details.
    /// </summary>
    public class DirectoryClubDetails : ResourceDictionary
    {
    }
}
