/*
 * Empty resource dictionary; it declares no styles or resources.
 */
using Xamarin.Forms;

namespace Member.TORBETOR.Resources.Styles.Empty
{
    public class FeedbackPage : ResourceDictionary
    {
    }
}
