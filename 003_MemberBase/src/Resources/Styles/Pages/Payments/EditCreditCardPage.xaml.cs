/*
 * Resource dictionary whose entries come from its paired XAML markup, loaded by the constructor.
 */
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages.Payments
{
    public partial class EditCreditCardPage : ResourceDictionary
    {
        public EditCreditCardPage()
        {
            InitializeComponent();
        }
    }
}
