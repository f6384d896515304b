using Xamarin.Forms;
namespace Member.TORBETOR.Resources.Styles.Empty
{
    /// <summary>
    /// Progressive client service package page.
    /// </summary>
    public class ProgressiveClientServicePackagePage : ResourceDictionary
    {
    }
}
