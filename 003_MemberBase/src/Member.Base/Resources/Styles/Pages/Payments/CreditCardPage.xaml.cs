/*
 * Partial page class bound to its XAML file; its constructor builds the page from that markup.
 */
using System.CodeDom.Compiler;
using App.Platform.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Xaml.Extensions;

namespace Member.Base.Resources.Styles.Pages.Payments
{
    [XamlFilePath("Resources/Styles/Pages/Payments/CreditCardPage.xaml")]
    public partial class CreditCardPage
    {
        public CreditCardPage()
        {
            // Fields named in the XAML stay null until this runs.
            InitializeComponent();
        }
    }
}
