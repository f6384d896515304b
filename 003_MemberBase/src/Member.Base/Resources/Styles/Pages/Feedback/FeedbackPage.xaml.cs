/*
 * Code-behind for a resource dictionary whose entries are defined in XAML.
 */
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Feedback
{
    public partial class FeedbackPage : Xamarin.Forms.ResourceDictionary
    {
        public FeedbackPage()
        {
            // Without this call, the entries declared in the paired XAML are never added to the
            // dictionary.
            InitializeComponent();
        }
    }
}
