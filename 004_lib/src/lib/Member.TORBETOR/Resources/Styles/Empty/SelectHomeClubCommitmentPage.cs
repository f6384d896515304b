/*
 * Resource dictionary with no entries, adding no styles.
 */
using Member.Base.Pages.Commitment;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    public class SelectHomeClubCommitmentPage : ResourceDictionary
    {
    }
}
