/*
 * Code-behind for a XAML resource dictionary compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Stopwatch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StopwatchPage: ResourceDictionary
    {
        public StopwatchPage()
        {
            // Loads the entries declared in the paired XAML into this dictionary.
            InitializeComponent();
        }
    }
}
