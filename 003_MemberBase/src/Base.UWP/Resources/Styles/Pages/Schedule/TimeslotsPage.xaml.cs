/*
 * Code-behind for a Xamarin.Forms resource dictionary whose entries are defined in its XAML file.
 */
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Schedule
{
    [XamlFilePath("Resources/Styles/Pages/Schedule/TimeslotsPage.xaml")]
    public partial class TimeslotsPage : Xamarin.Forms.ResourceDictionary
    {
        /// <summary>
        /// InitializeComponent fills the dictionary from the XAML; without it, the dictionary stays
        /// empty.
        /// </summary>
        public TimeslotsPage() => InitializeComponent();
    }
}
