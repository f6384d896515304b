/*
 * Code-behind for a XAML resource dictionary whose constructor fills it from its paired markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App.Platform.Forms.Controls;
using App.Platform.Forms;

namespace Member.Base.Resources.Styles.Pages.Settings
{
    public partial class TransactionsHistoryPage : ResourceDictionary
    {
        public TransactionsHistoryPage()
        {
            // Without this call, the dictionary stays empty.
            InitializeComponent();
        }
    }
}
