/*
 * Resource dictionary with XAML compiled at build time; constructing it loads the markup's
 * resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Schedule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseSchedulePage : ResourceDictionary
    {
        public BaseSchedulePage()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
