/*
 * Code-behind for a XAML resource dictionary whose entries come from the paired markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Commitment
{
    public partial class WebViewCommitmentPage : ResourceDictionary
    {
        public WebViewCommitmentPage()
        {
            // Loads the paired XAML into this dictionary; without this call it stays empty.
            InitializeComponent();
        }
    }
}
