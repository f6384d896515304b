/*
 * Code-behind for a compiled XAML resource dictionary whose constructor loads the resources
 * declared in markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPage : ResourceDictionary
    {
        public AlertPage()
        {
            InitializeComponent();
        }
    }
}
