using Member.Base.Pages.Settings;
using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// SettingsTransactionsHistory page.
    /// </summary>
    public class TransactionsHistoryPage : ResourceDictionary
    {
    }
}
