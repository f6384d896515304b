/*
 * Resource dictionary whose entries are defined in the XAML file linked by its attribute.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Schedule
{
    [XamlFilePath ("Resources/Styles/Pages/Schedule/ProgressiveOccurrencePage.xaml")]
    public partial class ProgressiveOccurrencePage : ResourceDictionary
    {
        public ProgressiveOccurrencePage ()
        {
            // Loads the XAML-declared resources into this dictionary; without it, the dictionary
            // stays empty.
            InitializeComponent ();
        }
    }
}
