/*
 * Xamarin.Forms resource dictionary filled from its paired XAML file.
 */
namespace Member.Base.Resources.Styles.Pages.Stopwatch
{
    using Xamarin.Forms;

    public partial class StopwatchSettingsPage : ResourceDictionary
    {
        public StopwatchSettingsPage()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
